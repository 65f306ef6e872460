/*
 * Identifies one stock item line for return tax handling by Empresa, Revenda, fiscal operation
 * code, item and order; ItemEstoque and Ordem are strings here, not numbers.
 */
namespace MelveLin.DTO.Models.Geral.ComcarEstoque
{
    public class PecaImpostoDevolucaoModel
    {
        public string AtendeBalcao { get; set; }
        public int CodFiscalOperacao { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public string Ordem { get; set; }
        public int Revenda { get; set; }
    }
}
