/*
 * Gathers what is needed to open garantia records automatically from one service order (OS),
 * taking the filter's Empresa, Revenda, Contato and NroOs. The first query lists the OS's
 * solicitations that are still open, of the allowed service types, and not yet recorded in
 * SCA_DADOS_GARANTIA. The parts and services queries then take one NroSolicitacao, matching the
 * values that the first query returns. They also take the same filter, and each gives net
 * quantities per item or service. All three only read data and return DTO lists; they take an
 * optional transaction to join an outer unit of work.
 */
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

using System.Collections.Generic;
using System.Linq;

using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Has no state of its own; each method builds its SQL and maps the result through the base
    /// DbContext.
    /// </summary>
    public class ScaDadosGarantiaAutomaticaModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Passes a null context on to the base constructor; how null is handled is decided there.
        /// </summary>
        public ScaDadosGarantiaAutomaticaModulo() : this(null) { }

        /// <summary>
        /// Construtor que recebe o DbContext por parâmetro
        /// </summary>
        /// <param name="dbContext">DbContext</param>
        public ScaDadosGarantiaAutomaticaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        { }
        #endregion

        #region Métodos

        /// <summary>
        /// Lists the OS's solicitations that can still become garantia records, with client phone
        /// and, when present, the SCA maintenance and garantia-type data. The SCA joins are left
        /// joins, so CodManutencao, CodigoPrograma and the garantia-type columns come back null
        /// when no SCA row exists. filtro is bound as the parameter object, so it must expose
        /// Empresa, Revenda, Contato and NroOs.
        /// </summary>
        public List<ScaDadosGarantiaAutomaticaResult> RetornaSolicitacoesGarantiaPmsOs(ScaDadosGarantiaAutomaticaRequest filtro, 
            System.Data.IDbTransaction transaction = null)
        {
            // The phone column is built by CNPUtils.SQLConcatCampos for the database type in
            // ConexaoDat.BancoDados, joining DDD, a literal '-' and the number. The concatenation
            // syntax differs between database engines, which is why it is not written inline.
            string sqlCommand = $@"select OS.NRO_SOLICITACAO NroSolicitacao,
                                   OS.DES_SOLICITACAO DesSolicitacao,
                                   OS.TIPO_SERVICO_OS TipoServicoOs,
                                   SOS.MODULECODE CodManutencao,
                                   SOS.PROGRAMCODE CodigoPrograma,
                                   SCTG.COD_TIPO_GARANTIA CodTipoGarantia,
                                   SOTS.ID_TIPO_GARANTIA IdTipoGarantia,
                                   {CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, new string[] { "FC.DDD_CELULAR",
                                                                                                   "'-'",
                                                                                                   "FC.CELULAR" })} TelefoneCliente
                              from OFI_ORDEM_SERVICO OOS
                             inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                       and CC.REVENDA = OOS.REVENDA
                                                       and CC.CONTATO = OOS.CONTATO)
                             inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                             inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA
                                                           and OS.REVENDA = OOS.REVENDA
                                                           and OS.CONTATO = OOS.CONTATO)
                              left join SCA_OFI_ATENDIMENTO SOA on (SOA.EMPRESA = OOS.EMPRESA
                                                                and SOA.REVENDA = OOS.REVENDA
                                                                and SOA.CONTATO = OOS.CONTATO)
                              left join SCA_OFI_SOLICITACAO SOS on (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO
                                                                and SOS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                              left join SCA_OFI_TIPO_SERVICO SOTS on (SOTS.EMPRESA = OS.EMPRESA
                                                                  and SOTS.REVENDA = OS.REVENDA
                                                                  and SOTS.TIPO_SERVICO = OS.TIPO_SERVICO)
                              left join SCA_CAD_TIPO_GARANTIA SCTG on (SCTG.ID_TIPO_GARANTIA = SOTS.ID_TIPO_GARANTIA)
                             where OOS.EMPRESA = :Empresa
                               and OOS.REVENDA = :Revenda
                               and OOS.CONTATO = :Contato
                               and OOS.NRO_OS = :NroOs
                               and OS.SITUACAO < 8
                               and OS.TIPO_SERVICO_OS in {(filtro.GerarApenasRrPms == "S" ? "('C')" : "('C', 'G')")}
                               and not EXISTS (select SDG.NRO_RR
                                                 from SCA_DADOS_GARANTIA SDG
                                                where SDG.EMPRESA = OOS.EMPRESA
                                                  and SDG.REVENDA = OOS.REVENDA
                                                  and SDG.NRO_OS = OOS.NRO_OS
                                                  and SDG.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)";

            return DbContext.ObterLista<ScaDadosGarantiaAutomaticaResult>(sqlCommand, filtro, transaction);
        }

        /// <summary>
        /// Returns net part quantities for one solicitation of the OS. Lines with situation 'B' are
        /// ignored, and rows are grouped by item, unit price, public code, description and launch
        /// number. Example: +3 and -1 of the same item at the same price give one row with quantity
        /// 2, while +2 and -2 sum to 0 and are dropped by the HAVING clause.
        /// </summary>
        public List<ScaDadosGarantiaAutomaticaPecasResult> RetornaPecasSolicitacoesGarantiaPmsOs(ScaDadosGarantiaAutomaticaRequest filtro, int nroSolicitacao,
            System.Data.IDbTransaction transaction = null)
        {
            string sqlCommand = $@"select OPO.ITEM_ESTOQUE ItemEstoque,
                                   OPO.VAL_UNITARIO ValUnitario,
                                   PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                   OPO.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                   SUM(OPO.QUANTIDADE) Quantidade
                              from OFI_PECA_OS OPO
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPO.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                             where OPO.EMPRESA = :Empresa
                               and OPO.REVENDA = :Revenda
                               and OPO.NRO_OS = :NroOs
                               and OPO.NRO_SOLICITACAO = :NroSolicitacao
                               and OPO.SITUACAO <> 'B'
                             group by OPO.ITEM_ESTOQUE,
                                      OPO.VAL_UNITARIO,
                                      PIE.ITEM_ESTOQUE_PUB,
                                      PIE.DES_ITEM_ESTOQUE,
                                      OPO.NRO_LANCAMENTO_SOL
                            having SUM(OPO.QUANTIDADE) <> 0";

            // An anonymous object is built because nroSolicitacao is a separate argument and not
            // part of filtro.
            return DbContext.ObterLista<ScaDadosGarantiaAutomaticaPecasResult>(sqlCommand, new { Empresa = filtro.Empresa, Revenda = filtro.Revenda, 
                                                                                               NroOs = filtro.NroOs, NroSolicitacao = nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Returns net service quantities for one solicitation, with the labour code and its short
        /// description. The same grouping applies, and so do the 'B' exclusion and the zero-sum
        /// filter used for parts. Because the joins to OFI_SERVICO and OFI_MAODEOBRA are inner
        /// joins, a service line without a registered service or labour row is left out.
        /// </summary>
        public List<ScaDadosGarantiaAutomaticaServicosResult> RetornaServicosSolicitacoesGarantiaPmsOs(ScaDadosGarantiaAutomaticaRequest filtro, int nroSolicitacao,
            System.Data.IDbTransaction transaction = null)
        {
            string sqlCommand = $@"select OSO.SERVICO Servico,
                                   OSO.VAL_SERVICO ValServico,
                                   OS.MAODEOBRA MaoDeObra,
                                   OM.DES_RESUMIDA DesResumida,
                                   OSO.NRO_LANCAMENTO_SOL NroLancamentoSol,
                                   SUM(OSO.QUANTIDADE) Quantidade
                              from OFI_SERVICO_OS OSO
                             inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA = OSO.EMPRESA
                                                            and SOL.REVENDA = OSO.REVENDA
                                                            and SOL.CONTATO = OSO.CONTATO
                                                            and SOL.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
                             inner join OFI_SERVICO OS on (OS.EMPRESA = OSO.EMPRESA
                                                       and OS.SERVICO = OSO.SERVICO)
                             inner join OFI_MAODEOBRA OM on (OS.EMPRESA = OM.EMPRESA
                                                         and OS.MAODEOBRA = OM.MAODEOBRA)
                             where OSO.EMPRESA = :Empresa
                               and OSO.REVENDA = :Revenda
                               and OSO.NRO_OS = :NroOs
                               and SOL.NRO_SOLICITACAO = :NroSolicitacao
                               and OSO.SITUACAO <> 'B'
                             group by OSO.SERVICO,
                                      OSO.VAL_SERVICO,
                                      OS.MAODEOBRA,
                                      OM.DES_RESUMIDA,
                                      OSO.NRO_LANCAMENTO_SOL
                            having SUM(OSO.QUANTIDADE) <> 0";

            return DbContext.ObterLista<ScaDadosGarantiaAutomaticaServicosResult>(sqlCommand, new { Empresa = filtro.Empresa, Revenda = filtro.Revenda,
                                                                                              NroOs = filtro.NroOs, NroSolicitacao = nroSolicitacao }, transaction);
        }
        #endregion
    }
}
