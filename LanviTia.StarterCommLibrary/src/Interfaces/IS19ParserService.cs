/*
 * Contract for the service that parses an S19 file into a firmware image.
 */
namespace LanviTia.StarterCommLibrary.Interfaces
{
    public interface IS19ParserService
    {
        IS19Parser GetParserForFile(string filename, byte fillerByte, int alignment);
    }
}
