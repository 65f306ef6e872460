/*
 * Prices a part for a workshop service type and reads the transaction type of a contact or
 * estimate.
 */
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Interfaces
{
    public interface IFuncoesGeraisOficinaApplicationModulo
    {
        /// <summary>
        /// Only empresa, revenda, item, tipo and pValorizacao are required. Every other input is
        /// optional, and the nullable booleans such as pUsaPoliticaAbc let null be told apart from
        /// false. The result is a decimal.
        /// </summary>
        decimal BuscaPrecoPeca(int pEmpresa, int pRevenda, int pItemEstoque, TipoServicoOficinaEnum pTipo, string pValorizacao, PrecoPecaModel pPrecoPeca = null, PecParametroPrecoMarkupModel parametrosPrecoMarkup = null, string pTipoServico = null, string pTipoTransacao = null, string pTipoTransacaoParametros = null, int pCliente = 0, int? pDepartamentoPromocao = null, int? pDepartamentoVendedor = null, bool pUsaPrecoSiteVW = false, bool? pUsaPoliticaAbc = null, bool? pUsaPoliticaPreco = null, int? pPoliticaUnica = null, PecParametroPctPolitica pPoliticas = null, int pPoliticaAtual = 0, int? pUsuario = null, IDbTransaction transaction = null);
        /// <summary>
        /// contato is a long? and orcamento an int?; both are optional.
        /// </summary>
        TipoGenericoModel ObterContatoTipoTransacao(int empresa, int revenda, long? contato = null, int? orcamento = null);
    }
}
