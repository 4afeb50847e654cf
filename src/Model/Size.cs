/*
 * A mutable float width and height pair. The constructor chains to this() so both fields are
 * assigned before the property setters run, as C# requires for structs; Zero builds a new 0x0
 * value on each access.
 */
namespace FreezeEverything.Model
{
    public struct Size
    {
        private float width;
        private float height;

        public Size(float width, float height) : this()
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Helper property for zero-size constants.
        /// </summary>
        public static Size Zero
        {
            get { return new Size(0,0); }
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }
    }
}
