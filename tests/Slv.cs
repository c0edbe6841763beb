using System.IO;
using System.Linq;

namespace Spalva.Tests
{
    /// <summary>Writes the small level files the tests play, in the format XMLParser reads.</summary>
    public static class Slv
    {
        // "</name>" (or "</value>" of a list) is followed by 10 characters of line break and indent, then "<value>".
        const string Value = "\n         <value>";
        // A trigger's "<name>Location</name>" is followed by 21 characters up to the id.
        const string TriggerValue = "\n             <value>";

        public static string Prop(string name, params object[] values)
        {
            return "<name>" + name + "</name>" + string.Join("</value>", values.Select(v => Value + v)) + "</value>\n";
        }

        public static string Obj(string type, int x, int y, params string[] props)
        {
            return "<object><type>" + type + "</type><x>" + x + "</x><y>" + y + "</y>\n" + string.Concat(props) + "</object>\n";
        }

        public static string Player(int x, int y, int level = 0, int jump = 8)
        {
            return Obj("Player", x, y, Prop("Level", level), Prop("Movement Speed", 1), Prop("Max Speed", 4),
                Prop("Movement Drag", 14), Prop("Jump Height", jump));
        }

        public static string Block(int x, int y, string color = "Environment", string words = "Visible")
        {
            return Obj("Block", x, y, Prop("Color", color), Prop("Texture", ""), words + "\n");
        }

        public static string Floor(int x0, int x1, int y)
        {
            return string.Concat(Enumerable.Range(0, (x1 - x0) / 25).Select(i => Block(x0 + 25 * i, y)));
        }

        public static string Location(int id, int x, int y, int width, int height)
        {
            return "<object><type>Location</type><x>" + x + "</x><y>" + y + "</y><width>" + width + "</width><height>" + height
                + "</height><id>" + id + "</id>\n" + Prop("Name", "place" + id) + "</object>\n";
        }

        /// <summary>A trigger: its condition, then its effect, each a "name" with the values that follow it.</summary>
        public static string Trigger(string condition, string effect)
        {
            return "<trigger>" + condition + effect + "</trigger>\n";
        }

        public static string At(int location)
        {
            return "<name>Player gets to a given location</name><name>Location</name>" + TriggerValue + location + "</value>\n";
        }

        public static string Becomes(string color)
        {
            return "<name>Player becomes a color</name>" + Prop("Color", color);
        }

        public static string Effect(string name, int location)
        {
            return "<name>" + name + "</name><name>Location</name>" + TriggerValue + location + "</value>\n";
        }

        /// <summary>Writes name.slv and returns its file name.</summary>
        public static string Write(string name, int width, int height, int roomWidth, int roomHeight, string gravity, params string[] parts)
        {
            File.WriteAllText(name + ".slv", "<level-settings><level-width>" + width + "</level-width><level-height>" + height
                + "</level-height><room-width>" + roomWidth + "</room-width><room-height>" + roomHeight
                + "</room-height><gravity>" + gravity + "</gravity></level-settings>\n" + string.Concat(parts));
            return name + ".slv";
        }
    }
}
