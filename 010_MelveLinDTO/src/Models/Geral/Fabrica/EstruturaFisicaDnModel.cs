/*
 * Wraps a list of Ck5001 records; the list is null until assigned.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class EstruturaFisicaDnModel
    {
        public List<Ck5001> ListaCk5001 { get; set; }
    }
}
