/*
 * Describes one transaction type by its code, SubtipoTransacao, description and Valorizacao
 * letter, and turns that letter into a readable label through DescricaoValorizacao.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class TipoTransacaoModel
    {
        public string TipoTransacao { get; set; }

        public char SubtipoTransacao { get; set; }

        public string DescricaoTipoTransacao { get; set; }

        public char Valorizacao { get; set; }

        public string DescricaoValorizacao
        {
            get
            {
                // Each listed letter gives a fixed label; for example, 'M' gives "Preço Custo
                // Médio". The match is case-sensitive, so 'm', any unlisted letter or the default
                // '\0' gives an empty string.
                switch (this.Valorizacao)
                {
                    case 'P':
                        return "Preço Público";
                    case 'G':
                        return "Preço Garantia";
                    case 'M':
                        return "Preço Custo Médio";
                    case 'R':
                        return "Preço Custo Reposição";
                    case 'U':
                        return "Preço Última Compra";
                    case 'F':
                        return "Valor da Operação/Precificação";
                    default:
                        return "";
                }
            }
        }
    }
}
