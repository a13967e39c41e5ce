/*
 * Creates and fully parses an S19Parser for a file, handing it out through the IS19ParserService
 * and IS19Parser interfaces.
 */
using LanviTia.StarterCommLibrary.Interfaces;


namespace LanviTia.StarterCommLibrary.Services
{
    public class S19ParserService : IS19ParserService
    {
        public IS19Parser GetParserForFile(string filename, byte fillerByte, int alignment)
        {
            return S19Parser.ParseFile(filename, fillerByte, alignment);
        }
    }
}
