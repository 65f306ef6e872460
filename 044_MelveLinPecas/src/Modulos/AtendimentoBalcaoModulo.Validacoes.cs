using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data the confirmation of a counter service checks (ValidacoesConfirmarAtendimentoModulo).
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Whether the transaction type needs a finished order process (FAT_TIPO_TRANSACAO.NOTA_ORDEM); null when the
        /// type does not exist.
        /// </summary>
        public static char? BuscaNotaOrdem(string tipoTransacao)
        {
            return BuscaDadosTransacao(tipoTransacao)?.NotaOrdem;
        }

        /// <summary>
        /// The settings of the transaction type that say which values the items get worked out (rentabilidade, PIS/COFINS,
        /// retention, IPI on sale...).
        /// </summary>
        public TipoTransacaoDetalhe BuscaItensACalcular(string tipoTransacao)
        {
            return BuscaDadosTransacao(tipoTransacao);
        }

        /// <summary>
        /// The sale tax code, PIS/COFINS bases and fiscal position of a stock item (PEC_ITEM_ESTOQUE).
        /// </summary>
        public static CodigoTributacaoPecaModel ObterDadosPecItemEstoque(int empresa, int itemEstoque)
        {
            const string sql = @"SELECT CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                        BASE_PIS BasePis,
                                        BASE_COFINS BaseCofins,
                                        POSICAO_FISCAL PosicaoFiscal
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :empresa
                                    AND ITEM_ESTOQUE = :itemEstoque";

            return new AtendimentoBalcaoModulo().DbContext.Obter<CodigoTributacaoPecaModel>(sql, new { empresa, itemEstoque });
        }

        /// <summary>
        /// The PIS, COFINS and CSLL withheld (PCC) on the parts of the service, for a client that has PCC on parts
        /// (FAT_PESSOA_JURIDICA.CALCULA_PCC_PECAS): PIS and COFINS over the parts with IPI, CSLL over that plus the retained
        /// ICMS, each at the dealer's rate (GER_REVENDA PCT_PIS_ST, PCT_COFINS_ST, PCT_CSLL) when the client is liable for
        /// it; nothing under the client's minimum (VAL_BASE_PCC). clienteEmissaoNf, when given, is the client of the invoice.
        /// </summary>
        public decimal GetValorPCC(int empresa, int revenda, long contato, decimal valorPecasComIpi, decimal valorIcmsRetido, int? clienteEmissaoNf = null)
        {
            DadosClienteAtendimentoBalcao cliente = BuscaDadosCliente(empresa, revenda, contato, clienteEmissaoNf ?? -1);
            if (cliente == null || cliente.CalculaPccPecas != 'S')
            {
                return 0;
            }

            decimal baseCsll = valorPecasComIpi + valorIcmsRetido;
            if (baseCsll < (cliente.ValorBasePcc ?? 0))
            {
                return 0;
            }

            const string sql = @"SELECT COALESCE(PCT_PIS_ST, 0) Pis,
                                        COALESCE(PCT_COFINS_ST, 0) Cofins,
                                        COALESCE(PCT_CSLL, 0) Csll
                                   FROM GER_REVENDA
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda";

            var aliquotas = DbContext.Obter<AliquotasPcc>(sql, new { empresa, revenda });
            if (aliquotas == null)
            {
                return 0;
            }

            // Half up to cents, as the closing of workshop orders does.
            decimal pis = cliente.IncidePisST == 'S' ? (valorPecasComIpi * aliquotas.Pis / 100 + 0.005m).Trunca(2) : 0;
            decimal cofins = cliente.IncideCofinsST == 'S' ? (valorPecasComIpi * aliquotas.Cofins / 100 + 0.005m).Trunca(2) : 0;
            decimal csll = cliente.IncideCsll == 'S' ? (baseCsll * aliquotas.Csll / 100 + 0.005m).Trunca(2) : 0;

            return pis + cofins + csll;
        }

        /// <summary>
        /// The dealer's withholding rates, in percent.
        /// </summary>
        private class AliquotasPcc
        {
            public decimal Pis { get; set; }
            public decimal Cofins { get; set; }
            public decimal Csll { get; set; }
        }

        /// <summary>
        /// When the client's category requires the claim in the additional data (FAT_CATEGORIA_CLIENTE.
        /// OBRIGA_SINISTRO_DADOS_ADIC), the service's additional data (FAT_DADO_ADICIONAL, origin P) must hold the claim
        /// number, else 412.
        /// </summary>
        public void VerificaObrigatoriedadeSinistroDadosAdicionais(int empresa, int revenda, long contato, int cliente)
        {
            const string sqlCategoria = @"SELECT FCC.OBRIGA_SINISTRO_DADOS_ADIC
                                            FROM FAT_CLIENTE FC
                                           INNER JOIN FAT_CATEGORIA_CLIENTE FCC ON (FCC.CATEGORIA = FC.CATEGORIA)
                                           WHERE FC.CLIENTE = :cliente";

            if ((DbContext.ObterScalar<char?>(sqlCategoria, new { cliente }) ?? 'N') != 'S')
            {
                return;
            }

            const string sqlSinistro = @"SELECT SINISTRO
                                           FROM FAT_DADO_ADICIONAL
                                          WHERE EMPRESA = :empresa
                                            AND REVENDA = :revenda
                                            AND CONTATO = :contato
                                            AND ORIGEM = 'P'";

            if (string.IsNullOrWhiteSpace(DbContext.ObterScalar<string>(sqlSinistro, new { empresa, revenda, contato })))
            {
                throw new BeltaroException("A categoria do cliente exige o número do sinistro. Informe-o na aba < Sinistro > do botão Informações Adicionais.", "", null, CodigoStatusWarning);
            }
        }
    }
}
