/*
 * Holds the filters for a direct-sale financial control query: company, branch, period, sale type,
 * credit notice and chassis. FiltroTipoVenda turns the chosen sale type into a list of
 * single-quoted values joined by commas, the form of an SQL IN list.
 */
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiControleFinanceiroVendaDiretaFiltroModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public DateTime? PeriodoInicial { get; set; }
    public DateTime? PeriodoFinal { get; set; }
    public string? TipoVenda { get; set; }

    public int? NotificacaoCredito { get; set; }
    public string? Chassi { get; set; }
    public string FiltroTipoVenda
    {
        get
        {
            var tipoVenda = this.TipoVenda;
            var tipoVendaTodos = EnumExtension.ObterDescricao(TipoVendaEnum.Todas);

            // An unset TipoVenda takes every type, as Todas does.
            if (tipoVenda == null || tipoVenda.Equals(tipoVendaTodos))
            {
                // Each TipoVendaEnum option except Todas is quoted and joined with commas; options
                // described X and Y give 'X','Y'.
                return string.Join(",", EnumExtension.ObterOpcoesSelectDeEnum<TipoVendaEnum>().Where(x => !x.Descricao.Equals(tipoVendaTodos)).Select(x => $"'{x.Descricao}'"));
            }

            // Inner single quotes are doubled as in SQL literals, so O'X becomes 'O''X'.
            return $"'{tipoVenda.Replace("'", "''")}'";
        }
    }
}
