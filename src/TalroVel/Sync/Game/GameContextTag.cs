/*
 * Pairs a type and a name into one small value, which ToString renders as "type|name".
 */
namespace TalroVel.Sync.Game
{
    public struct GameContextTag
    {
        public string Type;
        public string Name;

        public GameContextTag(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public override string ToString()
        {
            return Type + @"|" + Name;
        }
    }
}
