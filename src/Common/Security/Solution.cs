/*
 * One security product as Windows Security Center lists it: its display name and the raw
 * productState value, whose second byte tells whether it is on and third whether its definitions
 * are up to date. ToString gives, for example, "Defender (On, Up to date)".
 */
namespace TalvaVel.Common.Security
{
    internal class Solution
    {
        public Solution(string name, uint state)
        {
            this.Name = name;
            this.State = state;
        }

        public string Name { get; }

        public uint State { get; }

        public override string ToString()
        {
            var enabled = ((this.State >> 12) & 0xF) == 1 ? "On" : "Off";
            var current = ((this.State >> 4) & 0xF) == 0 ? "Up to date" : "Out of date";

            return $"{this.Name} ({enabled}, {current})";
        }
    }
}
