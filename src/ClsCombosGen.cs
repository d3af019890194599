/*
 * Pairs a display name with an integer value, and ToString returns only the name so list controls
 * show it.
 */
namespace ObroTor
{
    class ClsCombosGen
    {
        public ClsCombosGen(string name, int value)
        {
            Name = name;
            Value = value;
        }
 
        public string Name { get; set; }
        public int Value { get; set; }
 
        public override string ToString()
        {
            return Name;
        }
 
    }
}
