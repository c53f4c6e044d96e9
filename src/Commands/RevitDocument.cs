/*
 * Two static values shared across the add-in: a project id and a flag.
 */
using Autodesk.Revit.DB;

namespace ZalraRel.Commands
{
    class RevitDocument
    {
        public static string Project_Id { get; set; }
        public static bool GoBack_First_Status { get; set; }
    }
}
