// Stand-in for the Shatter Toolkit's Point type (only the member ShatterUtils reads).
// A plain stand-in written for this project, not the vendor's code.
namespace ShatterToolkit
{
    public class Point
    {
        public UnityEngine.Vector3 position;
    }
}
