/*
 * Empty request type with no members, so an instance holds no data.
 */
namespace MelveLin.DTO.Request
{
    public class GravaVendaPerdidaRequest
    {
    }
}
