/*
 * Supplies the Empresa and Revenda pair that request models inherit.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestBaseModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }

}
}
