/*
 * Abstracts reading named files as bytes, text or an open stream.
 */
namespace ApplePlatformCommon.Mac;
using System.IO;

public interface IResourceFileReader {
    byte[]    ReadAllBytes(string fileName);
    string    ReadAllText(string fileName);
    Stream    OpenStream(string fileName);
}
