/*
 * Has the same four fields as FinBancoEstabelecimentoModel, but no inheritance links the two
 * types.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class AlterarFinBancoEstabelecimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Banco { get; set; }
        public string Estabelecimento { get; set; }
    }
}
