/*
 * Static factory that returns a new ResourceMap built from a resource ID and a value.
 */
using SyvaVel.LangResource;

namespace SyvaVel.Model
{
    public class Macro
    {
        # region Public Methods

        public static ResourceMap NEW_ResourceMap(int resourceID, int value)
        {
            return new ResourceMap(resourceID, value);
        }

        # endregion
    }
}
