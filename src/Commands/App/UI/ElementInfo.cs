using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
namespace ZalraRel.Commands.App.UI
{
    class ElementInfo
    {
        /// <summary>
        /// Static properties hold one shared value for the whole Revit session, and each assignment
        /// overwrites it for every caller.
        /// </summary>
        public static Connector myConnector { get; set; } // Bağlanmak İstenen Taraftaki Connector
        public static Element conFirstElement { get; set; } // Bağlanmak İstenen Taraftaki Elemement ismi
        public static Element conLastElement { get; set; } // Bağlanmak İstenen Taraftaki Elemement ismi
        public static Connector connected { get; set; } // Bağlanmak İstenen Taraftaki Connector  
    }
   
     
}
