/*
 * Wraps a list of Ck3001 records, which stays null until assigned.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class NfPecasBalcaoModel
    {
        public List<Ck3001> ListaCk3001 { get; set; }
    }
}
