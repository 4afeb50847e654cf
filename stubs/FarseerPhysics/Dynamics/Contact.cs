// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>
    /// The touch of two fixtures, as handed to their OnCollision handlers. Both handlers of a pair
    /// get the same object; clearing Enabled cancels the physical response like returning false.
    /// </summary>
    public class Contact
    {
        internal Contact()
        {
        }

        public bool Enabled { get; set; } = true;
    }
}
