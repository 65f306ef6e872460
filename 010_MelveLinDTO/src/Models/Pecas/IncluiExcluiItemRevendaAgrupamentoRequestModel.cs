/*
 * Names a grouping (IdAgrupa) within an Empresa and Revenda. The items to add or remove travel as
 * one string in ItensItemRevenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class IncluiExcluiItemRevendaAgrupamentoRequestModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int IdAgrupa { get; set; }

        public string ItensItemRevenda { get; set; }
    }
}
