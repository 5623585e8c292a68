/*
 * Holds an immutable pair of a resource ID and an integer value, both fixed by the constructor and
 * exposed read-only.
 */
namespace SyvaVel.LangResource
{
    public class ResourceMap
    {
        private int mResourceID;
        private int mValue;

        public int ResourceID
        {
            get { return mResourceID; }
        }

        public int Value
        {
            get { return mValue; }
        }

        public ResourceMap(int resID, int val)
        {
            mResourceID = resID;
            mValue = val;
        }
    }
}
