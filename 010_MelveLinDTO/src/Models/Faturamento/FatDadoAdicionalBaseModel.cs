/*
 * Identifies additional data by Empresa, Revenda, a long Contato and a one-char Origem.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatDadoAdicionalBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public char Origem { get; set; }
    }
}
