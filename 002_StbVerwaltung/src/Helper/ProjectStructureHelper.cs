using System;
using System.Linq;
using System.Web;

namespace StbVerwaltung.Helper
{
    public class ProjectStructureHelper
    {
        /// <summary>
        /// Geht rekursiv durch die Subebenen und findet ein Device, nachdem es gegraben hat.
        /// </summary>
        /// <param name="rootGroup"></param>
        /// <returns></returns>
        public DatenStb.Group GetFirstDeviceFromRootGroupRecursively(DatenStb.Group rootGroup)
        {
            // Depth-first search that returns the first node flagged as device, or null if none is
            // found.
            if (rootGroup == null)
            {
                return null;
            }
            
            //checkt ob es ein device ist durch das device flag
            if (rootGroup.device)
            {
                return (rootGroup);
            }
            
            // Children are searched in list order, so the earliest device in a depth-first walk
            // wins.
            for (int i = 0; i < rootGroup.group.Count(); i++)
            {
                DatenStb.Group temp = GetFirstDeviceFromRootGroupRecursively(rootGroup.group[i]);
                if (temp != null)
                {
                    return (temp);
                }
            }
            return (null);
        }
    }
}
