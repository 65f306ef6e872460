/*
 * Enumerates content formats for requests, from JSON and form encoding to XML, plain text and
 * None.
 */
namespace MelveLin.Infra.Request
{
    public enum TypeApplication
    {
        Json,
        FormUrlencoded,
        ByteFormUrlencoded,
        JsonAmazon,
        TextXml,
        TextPlain,
        None
    }
}
