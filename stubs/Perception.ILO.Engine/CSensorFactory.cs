// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the factory that reads TEDS sensors. The binary TEDS decoding is the
// engine's; this stand-in checks the file is there and hands back a sensor with no templates, so callers see a
// file from which no transducer can be built.
using System.IO;

namespace Perception.ILO.Engine
{
    public class CSensorFactory : ISensorFactory
    {
        public CComTedsSensor CreateTedsSensorFromTedFile(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("The TEDS file was not found.", file);
            return new CComTedsSensor();
        }
    }
}
