#!/usr/bin/env bash
# Builds everything, installs the add-in in this user's roaming Revit add-ins folder with its server
# setting pointed at the stand-in server, starts that server, then RevitHost with the sample model.
# RevitHost reads user actions from standard input (see README).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -nologo -v q
port=${PORT:-8765}
work=$(mktemp -d)
mono stubs/Server/bin/Debug/net48/Server.exe stubs/Server/data "$port" "$work" &
server=$!
trap 'kill $server' EXIT
addins="${XDG_CONFIG_HOME:-$HOME/.config}/Autodesk/Revit/Addins/2024"
mkdir -p "$addins/EAE_Cable_Tray"
out=src/bin/Debug/net48
cp "$out/VELVEREN_Cable_Tray_1.0.1.4.dll" "$out/MaterialSkin.dll" "$out/settings.json" "$addins/EAE_Cable_Tray/"
cp "$out/VELVEREN_Cable_Tray_1.0.1.4.addin" "$addins/"
sed -i "s#\"Server_Url\": \".*\"#\"Server_Url\": \"http://127.0.0.1:$port\"#" "$addins/EAE_Cable_Tray/settings.json"
sleep 1
xvfb-run -a mono stubs/RevitHost/bin/Debug/net48/RevitHost.exe "$addins/VELVEREN_Cable_Tray_1.0.1.4.addin" stubs/RevitHost/sample_model.json
