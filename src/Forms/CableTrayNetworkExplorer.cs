/*
 * Collects every cable tray and family instance reachable from a start element through Revit
 * connector links, using depth-first recursion. The visited set belongs to the explorer and is
 * never cleared, so a second call on the same instance skips everything found earlier. A fresh
 * explorer is needed for each independent search.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Collections.Generic;

namespace ZalraRel.Forms
{
    public class CableTrayNetworkExplorer
    {
        private readonly Document _doc;
        private HashSet<ElementId> _visited;

        public CableTrayNetworkExplorer(Document doc)
        {
            _doc = doc;
            _visited = new HashSet<ElementId>();
        }

        public List<Element> GetConnectedCableTrays(Element startElement)
        {
            List<Element> result = new List<Element>();

            // Only a FamilyInstance or CableTray can start a walk; null or any other element gives
            // an empty list.
            if (startElement == null || (!(startElement is FamilyInstance) && !(startElement is CableTray)))
                return result;

            TraverseConnections(startElement, result);

            return result;
        }

        private void TraverseConnections(Element element, List<Element> result)
        {
            // Marking the element before visiting its neighbours stops cycles in the connector
            // graph from recursing forever.
            if (element == null || _visited.Contains(element.Id))
                return;

            _visited.Add(element.Id);
            result.Add(element);

            var connectors = GetConnectors(element);
            if (connectors == null)
                return;

            // Connectors içinde gez
            foreach (Connector conn in connectors)
            {
                foreach (Connector refConn in conn.AllRefs)
                {
                    // AllRefs can include connectors owned by the element itself, so those are
                    // skipped.
                    if (refConn.Owner.Id == element.Id)
                        continue;

                    Element neighbor = refConn.Owner;

                    if (_visited.Contains(neighbor.Id))
                        continue;

                    // Neighbours of any other class are neither added nor crossed, so the walk
                    // ends at them. Recursion depth grows with the length of the connected chain.
                    if (neighbor is CableTray || neighbor is FamilyInstance)
                    {
                        TraverseConnections(neighbor, result); // recursive
                    }
                }
            }
        }

        private ConnectorSet GetConnectors(Element element)
        {
            if (element is FamilyInstance fi)
                return fi.MEPModel?.ConnectorManager?.Connectors;

            if (element is CableTray ct)
                return ct.ConnectorManager?.Connectors;

            return null;
        }
    }
}
