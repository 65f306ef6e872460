/*
 * Declares an empty class; instances carry no data.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class LanreriaStatusLeadModel
    {
    }
}
