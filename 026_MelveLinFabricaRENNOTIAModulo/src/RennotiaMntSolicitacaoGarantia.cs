/*
 * Reads and maintains warranty-request records stored in the RENNOTIA_SG_* tables, each keyed by
 * company, dealer and service-order number, and selects workshop service orders that could still
 * become such a request. The public methods first collect validation messages from
 * ConsisteEmpresaRevenda and similar checks, throw one BeltaroException holding all of them, and
 * only then build SQL text, appending optional filters before running it. ConsultaRennotiaSG
 * assembles a complete request from the header, defect, item, service, extra-cost, text and
 * replacement-part modules, plus four separately queried totals. PreparaIncServicoPecaSG copies
 * still-unclaimed OS services and parts into the item and service tables inside one transaction,
 * using the two module fields built on this class's DbContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
  /// <summary>
  /// SQL run directly by the instance methods below goes through the DbContext inherited from
  /// BaseModulo, which also decides the dialect branches (SQL Server versus Oracle) used when
  /// building date literals and row limits.
  /// </summary>
  public class RennotiaMntSolicitacaoGarantia : BaseModulo
  {
    /// <summary>
    /// Built once in the constructor on this class's DbContext and used by PreparaIncServicoPecaSG
    /// for inserts; the transaction to write under is passed to them explicitly on every call.
    /// </summary>
    private readonly RennotiaSgServicoModulo rennotiaSgServicoModulo;
    private readonly RennotiaSgItemModulo rennotiaSgItemModulo;

    /// <summary>
    /// Chains to the context constructor with null, leaving it to BaseModulo to decide which
    /// context DbContext exposes.
    /// </summary>
    public RennotiaMntSolicitacaoGarantia()
      : this(null)
    {
    }

    public RennotiaMntSolicitacaoGarantia(IMelveLinDbContext dbContext)
      : base(dbContext)
    {
      // Reads the inherited DbContext property rather than the dbContext argument, so both modules
      // get whatever context the base constructor settled on, including when null was passed in.
      rennotiaSgServicoModulo = new RennotiaSgServicoModulo(DbContext);
      rennotiaSgItemModulo = new RennotiaSgItemModulo(DbContext);
    }

    /// <summary>
    /// Método responsável por Inicializar o manter solicitação de garantia.
    /// </summary>
    public static InicializaMntSGModel InicializaMntSG(int empresa, int revenda)
    {
      var inicializaMntSGModel = new InicializaMntSGModel();
      var rennotiaParametroModulo = new RENNOTIAParametroModulo();
      // Static, so it builds its own RENNOTIAParametroModulo without a context argument; the
      // parameter row for the company/dealer pair supplies the single value copied into the
      // result, CodigoConcessaoVega.
      RennotiaParametroModel rennotiaParametroModel = rennotiaParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel { Empresa = empresa, Revenda = revenda });

      inicializaMntSGModel.CodigoConcessaoVega = rennotiaParametroModel.CodigoConcessaoVega;

      return inicializaMntSGModel;
    }

    /// <summary>
    /// Método responsável por Consultar o manter solicitação de garantia.
    /// </summary>
    public List<ConsultaSGResponse> ConsultaMntSG(ConsultaSGRequest consultaSGRequest)
    {
      // Dialect name handed to CNPUtils.DataHoraPSql when the transmission dates are written into
      // the SQL as literals; any database that is not SQL Server is treated as Oracle.
      string banco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

      #region Consiste informacoes
      // Consiste Empresa/Revenda
      string msg = ConsisteEmpresaRevenda(consultaSGRequest.Empresa, consultaSGRequest.Revenda);

      // Consiste Selecao OS
      string msgFiltro = ConsisteSelecaoOS(consultaSGRequest);

      // Both validators return text instead of throwing, so every missing or invalid field is
      // reported together in a single exception below.
      msg += msgFiltro;

      // An empty combined message means all checks passed; otherwise the prefix is added once and
      // the whole list is thrown.
      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
        throw new BeltaroException(msg);
      }
      #endregion

      #region Parametros
      // Base query: one row per header in RENNOTIA_SG_CAPA for the company and dealer, with the
      // client name from FAT_CLIENTE. The inner join drops headers whose client has no FAT_CLIENTE
      // row, and OrigemGarantia always comes back as a single blank. Placeholders use the colon
      // prefix and are bound from the anonymous object further down.
      string sql =
          @"SELECT
	                            MSG.EMPRESA Empresa,
	                            MSG.REVENDA Revenda,
	                            MSG.NRO_OS NroOs,
	                            MSG.NRO_SG NroSg,
	                            MSG.CHASSI Chassi,
	                            MSG.QUILOMETRAGEM Quilometragem,
	                            MSG.CLIENTE Cliente,
	                            MSG.DTA_REPARO DtaReparo,
	                            COALESCE(MSG.DTA_TRANSMISSAO, NULL) DtaTransmissao,
	                            COALESCE(MSG.NUM_TRANSMISSAO, NULL) NumTransmissao,
	                            MSG.TRANSMITIR Transmitir,
	                            MSG.INDICADOR Indicador,
	                            MSG.IND_REPARO_REGULAR IndReparoRegular,
	                            MSG.DTA_VENDA DtaVenda,
	                            MSG.STATUS Status,
	                            FC.NOME NomeCliente,
                                ' ' OrigemGarantia
                            FROM RENNOTIA_SG_CAPA MSG
                            INNER JOIN FAT_CLIENTE FC ON
                                  (FC.CLIENTE = MSG.CLIENTE)
                            WHERE MSG.EMPRESA = :empresa
	                            AND MSG.REVENDA = :revenda";

      // A null or non-positive number adds no filter, because a lifted comparison with null is
      // false in C#; the same holds for NroSg below.
      if (consultaSGRequest.NroOs > 0)
      {
        sql += @"  AND MSG.NRO_OS = :nroOs";
      }

      if (consultaSGRequest.NroSg > 0)
      {
        sql += @"  AND MSG.NRO_SG = :nroSg";
      }

      // ConsisteSelecaoOS has already thrown for any other non-null status, so by this point the
      // test is true exactly when a status was supplied; a null status leaves headers of every
      // status in the result.
      if (consultaSGRequest.Status == (char)ConsultaRennotiaSGEnum.NaoSelecionado || consultaSGRequest.Status == (char)ConsultaRennotiaSGEnum.Todos)
      {
        sql += @" AND MSG.STATUS = :status";
      }

      // A null or empty chassis adds no filter.
      if (!string.IsNullOrEmpty(consultaSGRequest.Chassi))
      {
        sql += @" AND MSG.CHASSI = :chassi";
      }

      // Both ends are required; a single date is ignored. The bounds go through PrimeiraHora and
      // UltimaHora and are written back into the request, so the caller's object is changed, and
      // are then placed into the SQL as dialect-specific literals rather than bound as parameters.
      if (consultaSGRequest.DtaTransmissaoIni != null && consultaSGRequest.DtaTransmissaoFim != null)
      {
        consultaSGRequest.DtaTransmissaoIni = consultaSGRequest.DtaTransmissaoIni.Value.PrimeiraHora();
        consultaSGRequest.DtaTransmissaoFim = consultaSGRequest.DtaTransmissaoFim.Value.UltimaHora();
        sql += @" AND MSG.DTA_TRANSMISSAO between " + CNPUtils.DataHoraPSql(consultaSGRequest.DtaTransmissaoIni, banco) + @" AND " + CNPUtils.DataHoraPSql(consultaSGRequest.DtaTransmissaoFim, banco);
      }

      #endregion

      // Every possible value is supplied even when its filter was not appended; the transmission
      // dates are listed too, although the SQL text already carries them as literals.
      var parametros = new
      {
        consultaSGRequest.Empresa,
        consultaSGRequest.Revenda,
        consultaSGRequest.NroOs,
        consultaSGRequest.NroSg,
        consultaSGRequest.Status,
        consultaSGRequest.Chassi,
        consultaSGRequest.DtaTransmissaoIni,
        consultaSGRequest.DtaTransmissaoFim
      };

      var listaConsultaSG = DbContext.ObterLista<ConsultaSGResponse>(sql, parametros);

      // No rows is treated as an error rather than an empty list, so a successful return from this
      // method always carries at least one header.
      if (listaConsultaSG.Count == 0)
      {
        throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", "");
      }

      return listaConsultaSG;
    }

    /// <summary>
    /// Método responsável por consultar os dados do manter solicitação de garantia RENNOTIA para Dataset.
    /// </summary>
    public RennotiaMntSGCompletaResponce ConsultaRennotiaSG(int empresa, int revenda, int nroOs, long nroSg, IDbTransaction transaction = null)
    {
      #region Consiste informacoes
      // Consiste Empresa/Revenda
      string msg = ConsisteEmpresaRevenda(empresa, revenda);

      // Zero for the OS or SG number is rejected and joins the company/dealer messages in one
      // exception.
      if (nroOs == 0)
      {
        msg += "\r\n - Informe a ordem de serviço.";
      }

      if (nroSg == 0)
      {
        msg += "\r\n - Informe a solicitação de garantia.";
      }

      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
        throw new BeltaroException(msg);
      }
      #endregion

      #region Registra RennotiaMntSGCompletaResponce
      // The four totals are independent queries. The grand total sums every item, service and
      // extra-cost row of the OS, while the other three count only rows whose LINHA matches a
      // defect line, so the three parts need not add up to ValorTotalSG.
      var rennotiaMntSGCompletaResponce = new RennotiaMntSGCompletaResponce
      {
        ValorTotalSG = CalculaTotalSg(empresa, revenda, nroOs, nroSg),
        ValorTotalPecas = CalculaTotalSgPecas(empresa, revenda, nroOs, nroSg),
        ValorTotalServicos = CalculaTotalSgServicos(empresa, revenda, nroOs, nroSg),
        ValorTotalCustosAdicionais = CalculaTotalSgCustosAdicionais(empresa, revenda, nroOs, nroSg)
      };
      #endregion

      #region Registra RennotiaSgCapa
      // The header is looked up by company, dealer and OS only; nroSg plays no part in this key.
      var rennotiaSgCapaBaseModel = new RennotiaSgCapaBaseModel
      {
        Empresa = empresa,
        Revenda = revenda,
        NroOs = nroOs
      };

      // Built without a context argument, as are the other modules created in this method, rather
      // than reusing the fields built on DbContext.
      var rennotiaSgCapaModulo = new RennotiaSgCapaModulo();
      RennotiaSgCapaModel rennotiaSgCapaModel = rennotiaSgCapaModulo.ObterRegistroRennotiaSgCapa(rennotiaSgCapaBaseModel);
      rennotiaMntSGCompletaResponce.RennotiaSgCapa = rennotiaSgCapaModel;

      // Requires the header to exist: a null header stops the method here with a
      // NullReferenceException before the client name is read.
      int cliente = rennotiaSgCapaModel.Cliente;
      string sql = @"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = :cliente ";

      // Reads the first column of the client query as the display name for the response.
      rennotiaMntSGCompletaResponce.NomeCliente = DbContext.ExecuteScalar<string>(sql, new { cliente });

      #endregion

      #region Registra RennotiaSgDefeito
      var rennotiaSgDefeitoModulo = new RennotiaSgDefeitoModulo();
      // Defects, like every list loaded below, are read by company, dealer and OS, not by SG
      // number.
      List<RennotiaSgDefeitoModel> lstRennotiaSgDefeito = rennotiaSgDefeitoModulo.ObterListaRennotiaSgDefeito(empresa, revenda, nroOs);
      rennotiaMntSGCompletaResponce.RennotiaSgDefeito = lstRennotiaSgDefeito;
      #endregion

      #region Registra RennotiaSgItens
      var rennotiaSgItemModulo = new RennotiaSgItemModulo();
      List<RennotiaSgItemModel> lstRennotiaSgItem = rennotiaSgItemModulo.ObterListaRennotiaSgItem(empresa, revenda, nroOs);

      // Each stored item is copied field by field into the response shape and then enriched from
      // the stock table; when no stock row is found, the description and edition code stay at
      // their defaults.
      for (int i = 0; i < lstRennotiaSgItem.Count; i++)
      {
        SgItensPecas sgItensPecas = new SgItensPecas
        {
          Empresa = lstRennotiaSgItem[i].Empresa,
          Revenda = lstRennotiaSgItem[i].Revenda,
          NroOs = lstRennotiaSgItem[i].NroOs,
          Linha = lstRennotiaSgItem[i].Linha,
          Sequencia = lstRennotiaSgItem[i].Sequencia,
          PecaCausadora = lstRennotiaSgItem[i].PecaCausadora,
          ItemEstoque = lstRennotiaSgItem[i].ItemEstoque,
          QtdOs = lstRennotiaSgItem[i].QtdOs,
          QtdSg = lstRennotiaSgItem[i].QtdSg,
          ValUnitario = lstRennotiaSgItem[i].ValUnitario
        };

        // One lookup per item, keyed by company and the item's ItemEstoque.
        var obterItemEstoque = ObterPecItemEstoque(empresa, sgItensPecas.ItemEstoque);

        if (obterItemEstoque != null)
        {
          sgItensPecas.DesItemEstoque = obterItemEstoque.DesItemEstoque;
          // ObterItemEstoque.ItemEstoque holds PIE.ITEM_EDICAO (see the alias in
          // ObterPecItemEstoque), so it is the edition code that lands in ItemEdicao, not the
          // stock key.
          sgItensPecas.ItemEdicao = obterItemEstoque.ItemEstoque;
        }

        rennotiaMntSGCompletaResponce.SgItensPecas.Add(sgItensPecas);
      }


      #endregion

      #region Registra RennotiaSgServicos
      var rennotiaSgServicoModulo = new RennotiaSgServicoModulo();

      List<RennotiaSgServicoModel> lstRennotiaSgServico = rennotiaSgServicoModulo.ObterListaRennotiaSgServico(empresa, revenda, nroOs);

      // Same pattern as the items: copy each stored service, then add labour code and short
      // description when the service lookup returns a row.
      for (int i = 0; i < lstRennotiaSgServico.Count; i++)
      {
        SgServicos sgServicos = new SgServicos
        {
          Empresa = lstRennotiaSgServico[i].Empresa,
          Revenda = lstRennotiaSgServico[i].Revenda,
          NroOs = lstRennotiaSgServico[i].NroOs,
          Linha = lstRennotiaSgServico[i].Linha,
          Sequencia = lstRennotiaSgServico[i].Sequencia,
          Servico = lstRennotiaSgServico[i].Servico,
          Tempo = lstRennotiaSgServico[i].Tempo,
          Valor = lstRennotiaSgServico[i].Valor,
          NroLancamento = lstRennotiaSgServico[i].NroLancamento
        };

        // One lookup per service, keyed by company and the service code; a null result leaves
        // MaoDeObra and DesResumida unset.
        var obterMaoDeObra = ObterMaoDeObraDescrResumida(empresa, sgServicos.Servico);

        if (obterMaoDeObra != null)
        {
          sgServicos.MaoDeObra = obterMaoDeObra.MaoDeObra;
          sgServicos.DesResumida = obterMaoDeObra.DesResumida;

        }

        rennotiaMntSGCompletaResponce.SgServicos.Add(sgServicos);
      }

      #endregion

      #region Registra Adicional
      // Extra costs, texts and replacement parts are assigned as loaded, with no enrichment.
      var rennotiaSgAdicionalModulo = new RennotiaSgAdicionalModulo();
      List<RennotiaSgAdicionalModel> lstRennotiaSgAdicional = rennotiaSgAdicionalModulo.ObterListaRennotiaSgAdicional(empresa, revenda, nroOs);
      rennotiaMntSGCompletaResponce.RennotiaSgAdicional = lstRennotiaSgAdicional;
      #endregion

      #region Registra RennotiaSgTexto
      var rennotiaSgTextoModulo = new RennotiaSgTextoModulo();
      List<RennotiaSgTextoModel> lstRennotiaSgTexto = rennotiaSgTextoModulo.ObterListaRennotiaSgTexto(empresa, revenda, nroOs);

      rennotiaMntSGCompletaResponce.RennotiaSgTexto = lstRennotiaSgTexto;
      #endregion

      #region Registra RennotiaSgPecaReposicao
      var rennotiaSgPecaReposicaoModulo = new RennotiaSgPecaReposicaoModulo();
      List<RennotiaSgPecaReposicaoModel> lstRennotiaSgPecaReposicao = rennotiaSgPecaReposicaoModulo.ObterListaRennotiaSgPecaReposicao(empresa, revenda, nroOs);

      rennotiaMntSGCompletaResponce.RennotiaSgPecaReposicao = lstRennotiaSgPecaReposicao;
      #endregion

      return rennotiaMntSGCompletaResponce;
    }

    /// <summary>
    /// Método responsável calcular o total geral da SG.
    /// </summary>
    private decimal CalculaTotalSg(int empresa, int revenda, int nroOs, long nroSg)
    {
      // The grand total is parts (QTD_SG × VAL_UNITARIO) plus services (TEMPO × VALOR) plus extra
      // costs (VALOR). Each part sums every row of the OS, not just one defect line. Example: 2 ×
      // 10.00 + 1.5 × 40.00 + 15.00 = 95.00. The outer join to RENNOTIA_SG_DEFEITO with GROUP BY keeps
      // the result to one row per SG, also when the SG has no defect yet.
      string sql =
                  @"SELECT
	                        COALESCE((SELECT sum(MSI.QTD_SG * MSI.VAL_UNITARIO) FROM RENNOTIA_SG_ITEM MSI WHERE MSI.EMPRESA = :empresa AND MSI.REVENDA = :revenda AND MSI.NRO_OS = :nroOs), 0) + 
	                        COALESCE((SELECT sum(MSS.TEMPO * MSS.VALOR) FROM RENNOTIA_SG_SERVICO MSS WHERE MSS.EMPRESA = :empresa AND MSS.REVENDA = :revenda AND MSS.NRO_OS = :nroOs), 0) + 
	                        COALESCE((SELECT sum(MSA.VALOR) FROM RENNOTIA_SG_ADICIONAL MSA WHERE MSA.EMPRESA = :empresa AND MSA.REVENDA = :revenda AND MSA.NRO_OS = :nroOs), 0) TOTAL_SG
                        FROM
	                        RENNOTIA_SG_CAPA MSC
                        LEFT OUTER JOIN RENNOTIA_SG_DEFEITO MSD ON
	                        (MSC.EMPRESA = MSD.EMPRESA
		                        AND MSC.REVENDA = MSD.REVENDA
		                        AND MSC.NRO_OS = MSD.NRO_OS)
                        WHERE
	                        MSC.EMPRESA = :empresa
	                        AND MSC.REVENDA = :revenda
	                        AND MSC.NRO_OS = :nroOs
	                        AND MSC.NRO_SG = :nroSg
                        GROUP BY
	                        MSC.EMPRESA,
	                        MSC.REVENDA,
	                        MSC.NRO_OS,
	                        MSC.NRO_SG";

      // ObterScalar reads TOTAL_SG from the single grouped row for the header.
      return DbContext.ObterScalar<decimal>(sql, new { empresa, revenda, nroOs, nroSg });
    }

    /// <summary>
    /// Método responsável calcular o total geral da SG Peças.
    /// </summary>
    private decimal CalculaTotalSgPecas(int empresa, int revenda, int nroOs, long nroSg)
    {
      string sql =
                  @"SELECT
	                        COALESCE(sum(MSI.QTD_SG * MSI.VAL_UNITARIO), 0) TOTAL_ITENS
                        FROM
	                        RENNOTIA_SG_CAPA MSC
                        INNER JOIN RENNOTIA_SG_DEFEITO MSD ON
	                        (MSC.EMPRESA = MSD.EMPRESA
		                        AND MSC.REVENDA = MSD.REVENDA
		                        AND MSC.NRO_OS = MSD.NRO_OS)
                        LEFT OUTER JOIN RENNOTIA_SG_ITEM MSI ON
	                        (MSD.EMPRESA = MSI.EMPRESA
		                        AND MSD.REVENDA = MSI.REVENDA
		                        AND MSD.NRO_OS = MSI.NRO_OS
		                        AND MSD.LINHA = MSI.LINHA)
                        WHERE
	                        MSC.EMPRESA = :empresa
	                        AND MSC.REVENDA = :revenda
	                        AND MSC.NRO_OS = :nroOs
	                        AND MSC.NRO_SG = :nroSg
                        GROUP BY
	                        MSC.EMPRESA,
	                        MSC.REVENDA,
	                        MSC.NRO_OS,
	                        MSC.NRO_SG";

      return DbContext.ObterScalar<decimal>(sql, new { empresa, revenda, nroOs, nroSg });
    }

    /// <summary>
    /// Método responsável calcular o total geral da SG Servicos.
    /// </summary>
    private decimal CalculaTotalSgServicos(int empresa, int revenda, int nroOs, long nroSg)
    {
      // Same shape as the parts total, summing TEMPO × VALOR of services on defect lines only.
      // Example: 2 hours at 50.00 on a defect line gives 100.00; a service on a line without a
      // defect is left out.
      string sql =
                  @"SELECT
	                        COALESCE(sum(MSS.TEMPO * MSS.VALOR), 0) TOTAL_SERVICOS
                        FROM
	                        RENNOTIA_SG_CAPA MSC
                        INNER JOIN RENNOTIA_SG_DEFEITO MSD ON
	                        (MSC.EMPRESA = MSD.EMPRESA
		                        AND MSC.REVENDA = MSD.REVENDA
		                        AND MSC.NRO_OS = MSD.NRO_OS)
                        LEFT OUTER JOIN RENNOTIA_SG_SERVICO MSS ON
	                        (MSD.EMPRESA = MSS.EMPRESA
		                        AND MSD.REVENDA = MSS.REVENDA
		                        AND MSD.NRO_OS = MSS.NRO_OS
		                        AND MSD.LINHA = MSS.LINHA)
                        WHERE
	                        MSC.EMPRESA = :empresa
	                        AND MSC.REVENDA = :revenda
	                        AND MSC.NRO_OS = :nroOs
	                        AND MSC.NRO_SG = :nroSg
                        GROUP BY
	                        MSC.EMPRESA,
	                        MSC.REVENDA,
	                        MSC.NRO_OS,
	                        MSC.NRO_SG";

      return DbContext.ObterScalar<decimal>(sql, new { empresa, revenda, nroOs, nroSg });
    }

    /// <summary>
    /// Método responsável calcular o total geral da SG Custos Adicionais.
    /// </summary>
    private decimal CalculaTotalSgCustosAdicionais(int empresa, int revenda, int nroOs, long nroSg)
    {
      // Same shape again for extra costs, summing VALOR of rows whose LINHA matches a defect line;
      // 0 when defects exist but none of their lines has an extra cost.
      string sql =
                  @"SELECT
	                        COALESCE(sum(MSA.VALOR), 0) TOTAL_ADICIONAL
                        FROM
	                        RENNOTIA_SG_CAPA MSC
                        INNER JOIN RENNOTIA_SG_DEFEITO MSD ON
	                        (MSC.EMPRESA = MSD.EMPRESA
		                        AND MSC.REVENDA = MSD.REVENDA
		                        AND MSC.NRO_OS = MSD.NRO_OS)
                        LEFT OUTER JOIN RENNOTIA_SG_ADICIONAL MSA ON
	                        (MSD.EMPRESA = MSA.EMPRESA
		                        AND MSD.REVENDA = MSA.REVENDA
		                        AND MSD.NRO_OS = MSA.NRO_OS
		                        AND MSD.LINHA = MSA.LINHA)
                        WHERE
	                        MSC.EMPRESA = :empresa
	                        AND MSC.REVENDA = :revenda
	                        AND MSC.NRO_OS = :nroOs
	                        AND MSC.NRO_SG = :nroSg
                        GROUP BY
	                        MSC.EMPRESA,
	                        MSC.REVENDA,
	                        MSC.NRO_OS,
	                        MSC.NRO_SG";

      return DbContext.ObterScalar<decimal>(sql, new { empresa, revenda, nroOs, nroSg });
    }

    /// <summary>
    /// Método responsável pela seleção das ordens de serviços para geração da solicitação de garantia RENNOTIA.
    /// </summary>
    public List<SelecaoOSGarantiaPendenteResponce> SelecaoOSGarantiaPendente(SelecaoOSGarantiaPendenteRequest consultaOSRequest)
    {
      #region ConsisteGarantiaPendente
      // Throws on invalid input; the text it returns is not used here.
      ConsisteSelecaoOSGarantiaPendente(consultaOSRequest);
      #endregion

      #region Parametros
      // Candidate OS rows: matching company and dealer, an OS number not already present in
      // RENNOTIA_SG_CAPA for the pair, and SITUACAO_OS other than 7. Client comes through
      // CAC_CONTATO and chassis through OFI_ATENDIMENTO, both joined on the OS contact, so an OS
      // lacking either row is not listed.
      string sql = @"SELECT
                            OOS.EMPRESA Empresa,
                            OOS.REVENDA Revenda,
                            OOS.NRO_OS NroOs,
                            OOS.DTA_EMISSAO DtaEmissao,
                            OOS.DTA_ENCERRAMENTO DtaEncerramento,
                            OOS.KILOMETRAGEM Quilometragem,
                            CC.CLIENTE Cliente,
                            FC.NOME NomeCliente,
                            OA.CHASSI Chassi
                        FROM OFI_ORDEM_SERVICO OOS
                        INNER JOIN CAC_CONTATO CC ON
                                  (CC.EMPRESA = OOS.EMPRESA AND
                                   CC.REVENDA = OOS.REVENDA AND
                                   CC.CONTATO = OOS.CONTATO)
                        INNER JOIN FAT_CLIENTE FC ON
                                  (FC.CLIENTE = CC.CLIENTE)
                        INNER JOIN OFI_ATENDIMENTO OA ON
                                  (OA.EMPRESA = OOS.EMPRESA AND
                                   OA.REVENDA = OOS.REVENDA AND
                                   OA.CONTATO = OOS.CONTATO)
                        WHERE 
                            OOS.EMPRESA = :empresa
                            AND OOS.REVENDA = :revenda
                            AND OOS.NRO_OS NOT IN (
                            SELECT
                                NRO_OS
                            FROM
                                RENNOTIA_SG_CAPA
                            WHERE
                                EMPRESA = :empresa
                                AND REVENDA = :revenda)
                            AND OOS.SITUACAO_OS <> 7 ";

      // Adds the emission or closing date range as literals, or nothing, depending on the
      // selection type; the appended text must come before the fixed warranty/revision conditions
      // that follow.
      sql += MontaSqlFiltraData(consultaOSRequest);

      //OOS
      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.NroOS)
      {
        // The validator already requires both bounds for this selection type, so this check only
        // guards the placeholders. The name :nroOsIncial must match the nroOsIncial property in
        // the parameter object below.
        if (consultaOSRequest.NroOSInicial != null && consultaOSRequest.NroOSFinal != null)
        {
          sql += @" AND OOS.NRO_OS between :nroOsIncial AND :nroOsFinal";
        }
      }

      //PECA OS
      sql += @"          AND ((OOS.SERVICO_GARANTIA > 0)
		                            OR (OOS.SERVICO_REVISAO > 0))
	                            AND ((EXISTS (
	                            SELECT
		                            OPO.NRO_OS,
		                            SUM(OPO.QUANTIDADE) QUANTIDADE
	                            FROM
		                            OFI_PECA_OS OPO,
		                            OFI_SOLICITACAO SOL
	                            WHERE
		                            OPO.EMPRESA = OOS.EMPRESA
		                            AND OPO.REVENDA = OOS.REVENDA
		                            AND OPO.NRO_OS = OOS.NRO_OS
		                            AND SOL.EMPRESA = OPO.EMPRESA
		                            AND SOL.REVENDA = OPO.REVENDA
		                            AND SOL.CONTATO = OPO.CONTATO
		                            AND SOL.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
		                            AND SOL.TIPO_SERVICO_OS IN ('G', 'R')
	                            GROUP BY
		                            OPO.NRO_OS
	                            HAVING
		                            SUM(OPO.QUANTIDADE) <> 0))
		                            OR (EXISTS (
		                            SELECT
			                            OSO.NRO_OS
		                            FROM
			                            OFI_SERVICO_OS OSO,
			                            OFI_TIPO_SERVICO OTS
		                            WHERE
			                            OSO.EMPRESA = OOS.EMPRESA
			                            AND OSO.REVENDA = OOS.REVENDA
			                            AND OSO.NRO_OS = OOS.NRO_OS
			                            AND OTS.EMPRESA = OSO.EMPRESA
			                            AND OTS.REVENDA = OSO.REVENDA
			                            AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
			                            AND OTS.TIPO_SERVICO_OS IN ('G', 'R')))) ";

      //UNION
      //FILTRO TIPO SERVICO REVISÃO
      string[] listaTipoServico = Array.Empty<string>();
      // With a service-type filter, a second SELECT with the same column list is joined by UNION,
      // adding OS rows with SERVICO_REVISAO > 0 and at least one service whose type is in the list
      // and is marked 'R'. UNION also removes duplicate rows across both halves.
      if (!string.IsNullOrEmpty(consultaOSRequest.FiltroTipoServico))
      {
        // This half repeats the first half's joins and exclusions, so an OS already recorded in
        // RENNOTIA_SG_CAPA or with SITUACAO_OS 7 stays out here too.
        sql += @"UNION
                            SELECT
	                            OOS.EMPRESA Empresa,
	                            OOS.REVENDA Revenda,
	                            OOS.NRO_OS NroOs,
	                            OOS.DTA_EMISSAO DtaEmissao,
	                            OOS.DTA_ENCERRAMENTO DtaEncerramento,
	                            OOS.KILOMETRAGEM Quilometragem,
                                CC.CLIENTE Cliente,
                                FC.NOME NomeCliente,
                                OA.CHASSI Chassi
                            FROM OFI_ORDEM_SERVICO OOS
                            INNER JOIN CAC_CONTATO CC ON
                                  (CC.EMPRESA = OOS.EMPRESA AND
                                   CC.REVENDA = OOS.REVENDA AND
                                   CC.CONTATO = OOS.CONTATO)
                            INNER JOIN FAT_CLIENTE FC ON
                                  (FC.CLIENTE = CC.CLIENTE)
                           INNER JOIN OFI_ATENDIMENTO OA ON
                                  (OA.EMPRESA = OOS.EMPRESA AND
                                   OA.REVENDA = OOS.REVENDA AND
                                   OA.CONTATO = OOS.CONTATO)
                            WHERE
	                            OOS.EMPRESA = :empresa
	                            AND OOS.REVENDA = :revenda
	                            AND OOS.NRO_OS NOT IN (
	                            SELECT
		                            NRO_OS
	                            FROM
		                            RENNOTIA_SG_CAPA
	                            WHERE
		                            EMPRESA = :empresa
		                            AND REVENDA = :revenda)
	                            AND OOS.SITUACAO_OS <> 7 ";

        //DTA EMISSAO E ENCERRAMENTO
        sql += MontaSqlFiltraData(consultaOSRequest);

        //OOS
        if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.NroOS)
        {
          // Same range guard as in the first half, using the same placeholder names.
          if (consultaOSRequest.NroOSInicial != null && consultaOSRequest.NroOSFinal != null)
          {
            sql += @" AND OOS.NRO_OS between :nroOsIncial AND :nroOsFinal";
          }
        }

        //FILTRO TIPO SERVICO REVISÃO
        sql += @"          AND OOS.SERVICO_REVISAO > 0
	                            AND (EXISTS (
	                            SELECT
		                            OSO.NRO_OS
	                            FROM
		                            OFI_SERVICO_OS OSO,
		                            OFI_TIPO_SERVICO OTS
	                            WHERE
		                            OSO.EMPRESA = OOS.EMPRESA
		                            AND OSO.REVENDA = OOS.REVENDA
		                            AND OSO.NRO_OS = OOS.NRO_OS
		                            AND OTS.EMPRESA = OSO.EMPRESA
		                            AND OTS.REVENDA = OSO.REVENDA
		                            AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO ";

        // The filter text is comma-separated codes, trimmed, with empty entries dropped: " 10, ,20
        // " becomes ["10", "20"].
        listaTipoServico = consultaOSRequest.FiltroTipoServico.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        // The array is bound as the listaTipoServico parameter of the IN clause.
        sql += @"          AND OSO.TIPO_SERVICO IN :listaTipoServico";

        // Closes the EXISTS subquery and the parenthesis opened before it in the revision filter.
        sql += @"          AND OTS.TIPO_SERVICO_OS = 'R')) ";
      }
      #endregion

      // listaTipoServico stays an empty array when no filter text was given; in that case the
      // query text contains no placeholder for it.
      var parametros = new
      {
        consultaOSRequest.Empresa,
        consultaOSRequest.Revenda,
        nroOsIncial = consultaOSRequest.NroOSInicial,
        nroOsFinal = consultaOSRequest.NroOSFinal,
        listaTipoServico
      };

      var listapesquisaOSGarantia = DbContext.ObterLista<SelecaoOSGarantiaPendenteResponce>(sql, parametros);

      // As in ConsultaMntSG, an empty result is thrown rather than returned.
      if (listapesquisaOSGarantia.Count == 0)
      {
        throw new BeltaroException("Nenhum registro encontrado com base nos filtros selecionados!", "");
      }

      return listapesquisaOSGarantia;
    }

    /// <summary>
    /// Método responsável pela montagem da grid defeitos da tela mbbmntsg5.
    /// </summary>
    public static SelRegistro SelRegistroRennotiaSgDefeito(SelRegistroRennotiaSgDefeitoRequest pFiltro)
    {
      var seleciona = new SelRegistro();
      // The grid key is the Linha column, handled as a string.
      seleciona.fChaveTipoString = true;
      seleciona.fCampoChave = "Linha";
      seleciona.Colunas = new string[] { "Linha", "Defeito" };
      // Company, dealer and OS values are written into the command text itself. With a non-empty
      // AbaPecaRep, defect lines that already have a replacement-part row for the same OS are
      // excluded, so that tab offers only lines still free.
      seleciona.fCommandText = @$"SELECT DISTINCT(MSD.LINHA), MSD.DEFEITO
                                    from RENNOTIA_SG_DEFEITO MSD
                                   WHERE MSD.EMPRESA = {pFiltro.Empresa}
                                     AND MSD.REVENDA = {pFiltro.Revenda}
                                     AND MSD.NRO_OS = {pFiltro.NroOs}
                                    {(!string.IsNullOrEmpty(pFiltro.AbaPecaRep) ? @" AND MSD.LINHA NOT IN (SELECT MSPR.LINHA
                                                                FROM RENNOTIA_SG_PECA_REPOSICAO MSPR
                                                                WHERE MSPR.EMPRESA = MSD.EMPRESA
                                                                  AND MSPR.REVENDA = MSD.REVENDA
                                                                  AND MSPR.NRO_OS  = MSD.NRO_OS)" : " ")} ORDER BY MSD.LINHA";
      seleciona.fIndice = 0;
      // Single selection; any values in pFiltro.Selecionados are handed over as the current choice
      // before the query runs.
      seleciona.fMultiplaEscolha = false;
      seleciona.fSelecionados = pFiltro.Selecionados;
      // Runs the command and fills the selection object that is returned.
      seleciona.execute();

      return seleciona;
    }

    /// <summary>
    /// Método responsável pela preparação das peças e serviços do pacote de revisões para serem atualizados no pacote de garantia.
    /// </summary>
    public PreparaIncServicoPecaResponse PreparaIncServicoPecaSG(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
    {
      #region ConsisteIncServicoPecaSG
      string sql;
      // Starts from the company/dealer messages so every problem is reported in one exception.
      string msg = ConsisteEmpresaRevenda(empresa, revenda);

      if (nroOs == 0)
      {
        msg += "\r\n - Informe a ordem de serviço.";
      }

      if (linha == 0)
      {
        msg += "\r\n - Informe a linha referente ao defeito.";
      }

      // The defect lookup runs even when earlier checks already failed, so its message joins the
      // others; with linha 0 it can add both "missing line" and "defect not registered".
      RennotiaSgDefeitoModulo defeitoModulo = new();
      RennotiaSgDefeitoBaseModel defeitoBase = new()
      {
        Empresa = empresa,
        Revenda = revenda,
        NroOs = nroOs,
        Linha = linha
      };

      RennotiaSgDefeitoModel rennotiaSgDefeitoModel = defeitoModulo.ObterRegistroRennotiaSgDefeito(defeitoBase);

      if (rennotiaSgDefeitoModel == null)
      {
        msg += string.Format("\r\n - Defeito não cadastrado para linha de código {0}.", linha.ToString());
      }

      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
        throw new BeltaroException(msg);
      }
      #endregion

      // MsgConfirmaSgRevisao stays empty unless the revision branch below runs, which lets the
      // caller tell whether rows were written.
      var preparaIncServicoPecaResponse = new PreparaIncServicoPecaResponse
      {
        MsgConfirmaSgRevisao = "",
        Empresa = empresa,
        Revenda = revenda,
        NroOs = nroOs,
        Linha = linha
      };

      //tem servico revisao
      sql = @"SELECT SERVICO_REVISAO 
                           FROM OFI_ORDEM_SERVICO 
                          WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda
                            AND NRO_OS = :nroOs";

      // A positive SERVICO_REVISAO on the OS selects the branch that writes rows; otherwise the
      // pending services and parts are only returned for the caller to choose from, and nothing is
      // written.
      if (DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs }) > 0)
      {
        preparaIncServicoPecaResponse.MsgConfirmaSgRevisao = "SG criada com os serviços de revisão.";
        // Both lists are loaded before any insert, using the caller's transaction if given; the
        // same lists are returned in the response, so the caller sees exactly what was copied.
        preparaIncServicoPecaResponse.OsServicos = CarregaServicosOs(empresa, revenda, nroOs, transaction);
        preparaIncServicoPecaResponse.OsPecas = CarregaPecasOs(empresa, revenda, nroOs, transaction);

        DbTransaction dbTransaction = null;
        // A new transaction is begun here in every case. The inserts use the caller's transaction
        // when one is passed and this one otherwise, and only this one is committed or rolled back
        // here.
        dbTransaction = DbContext.BeginTrasaction();
        try
        {
          // Serviços
          preparaIncServicoPecaResponse.OsServicos.ForEach(item =>
          {
            // Each pending service becomes a service row on the chosen defect line with Sequencia
            // 0, Tempo from the OS quantity and Valor from the OS service price. NroLancamento
            // keeps the link that makes CarregaServicosOs skip this launch next time.
            var rennotiaSgServicoModel = new RennotiaSgServicoModel
            {
              Empresa = empresa,
              Revenda = revenda,
              NroOs = nroOs,
              Linha = linha,
              Sequencia = 0,
              Servico = item.Servico,
              Tempo = item.Quantidade,
              Valor = item.ValServico,
              NroLancamento = item.NroLancamento
            };
            rennotiaSgServicoModulo.CriaRegistroRennotiaSgServico(rennotiaSgServicoModel, transaction ?? dbTransaction);
          });

          // Pecas
          preparaIncServicoPecaResponse.OsPecas.ForEach(item =>
          {
            // Each pending part becomes an item row with QtdOs from the OS and QtdSg from the
            // still-unclaimed quantity. Example: 5 units used on the OS with 2 already claimed
            // gives QtdOs 5 and QtdSg 3. PecaCausadora starts as '0'.
            var rennotiaSgItemModel = new RennotiaSgItemModel
            {
              Empresa = empresa,
              Revenda = revenda,
              NroOs = nroOs,
              Linha = linha,
              Sequencia = 0,
              PecaCausadora = '0',
              ItemEstoque = item.ItemEstoque,
              QtdOs = item.QtdOs,
              QtdSg = item.Quantidade,
              ValUnitario = item.ValUnitario
            };
            rennotiaSgItemModulo.CriaRegistroRennotiaSgItem(rennotiaSgItemModel, transaction ?? dbTransaction);
          });

          // Commits only after every service and part insert has succeeded; any failure goes to
          // the catch below.
          DbContext.CommitTransaction(dbTransaction);
        }
        catch (Exception ex)
        {
          // Rolls back the local transaction before rethrowing.
          DbContext.RollbackTransaction(dbTransaction);
          // A BeltaroException is rethrown unchanged to keep its user message. Any other error is
          // wrapped with status 500 and the current stack trace.
          if (ex.GetType() == typeof(BeltaroException))
            throw (BeltaroException)ex;
          else
            throw new BeltaroException(ex.Message, new StackTrace(true), 500);
        }
      }
      else
      {
        // No revision service: the same two lists are returned for manual choice, with no
        // transaction opened.
        preparaIncServicoPecaResponse.OsServicos = CarregaServicosOs(empresa, revenda, nroOs, transaction);
        preparaIncServicoPecaResponse.OsPecas = CarregaPecasOs(empresa, revenda, nroOs, transaction);
      }

      return preparaIncServicoPecaResponse;
    }

    /// <summary>
    /// Método responsável por carregar os servicos para as pecas da os.
    /// </summary>
    /// <param name="empresa">Empresa do serviço.</param>
    /// <param name="revenda">Revenda do serviço.</param>
    /// <param name="nroOs">Número da Ordem de Serviço.</param>
    public List<OsServicos> CarregaServicosOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
    {
      #region Parametros
      // Only G/R service launches of the OS are returned. The LEFT JOIN with the IS NULL test
      // drops launches already recorded in RENNOTIA_SG_SERVICO, so a launch is never offered twice.
      string sql = @"SELECT
                                OSO.EMPRESA Empresa,
                                OSO.REVENDA Revenda,
                                OSO.NRO_OS NroOs,
	                            OSO.NRO_LANCAMENTO NroLancamento,
	                            OSO.SERVICO Servico,
	                            OSO.QUANTIDADE Quantidade,
	                            OSO.VAL_SERVICO ValServico,
	                            SE.MAODEOBRA MaoDeObra,
	                            SE.MODELO_SERVICO ModeloServico,
	                            MO.DES_RESUMIDA DesResumida,
	                            'N' Selecionado
                            FROM OFI_SERVICO SE
                            INNER JOIN OFI_MAODEOBRA MO ON
	                                  (SE.EMPRESA = MO.EMPRESA AND
	                                   SE.MAODEOBRA = MO.MAODEOBRA)
                            INNER JOIN OFI_SERVICO_OS OSO ON
	                                  (OSO.EMPRESA = SE.EMPRESA AND
	                                   OSO.SERVICO = SE.SERVICO)
                            INNER JOIN OFI_TIPO_SERVICO OTS ON
	                                  (OTS.EMPRESA = OSO.EMPRESA AND 
	                                   OTS.REVENDA = OSO.REVENDA AND 
	                                   OTS.TIPO_SERVICO = OSO.TIPO_SERVICO)
                            LEFT JOIN RENNOTIA_SG_SERVICO MSS ON
	                                 (MSS.EMPRESA = SE.EMPRESA AND
	                                  MSS.SERVICO = SE.SERVICO AND
	                                  MSS.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO AND
	                                  MSS.NRO_OS = OSO.NRO_OS)
                            WHERE OTS.TIPO_SERVICO_OS IN ( 'G', 'R')
                              AND OSO.EMPRESA = :empresa
                              AND OSO.REVENDA = :revenda
                              AND OSO.NRO_OS = :nroOs
                              AND MSS.NRO_LANCAMENTO IS NULL
                            ORDER BY OSO.NRO_LANCAMENTO";
      #endregion
      return DbContext.ObterLista<OsServicos>(sql, new { empresa, revenda, nroOs }, transaction);
    }

    /// <summary>
    /// Método responsável por carregar as pecas para a os.
    /// </summary>
    /// <param name="empresa">Empresa do serviço.</param>
    /// <param name="revenda">Revenda do serviço.</param>
    /// <param name="nroOs">Número da Ordem de Serviço.</param>
    public List<OsPecas> CarregaPecasOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
    {
      #region Parametros
      // The inner query TMP sums OFI_PECA_OS quantity per stock item of the OS, restricted to
      // requests of type 'G' and factory items (ITEM_DE_FABRICA = 'S'), keeping the highest unit
      // price seen. The outer query subtracts what RENNOTIA_SG_ITEM already claims for that item
      // on this OS and keeps only a positive remainder. Example: 4 used, 1 claimed gives
      // Quantidade 3 and QtdOs 4; 4 used and 4 claimed drops the item.
      string sql = @"SELECT
                                TMP.EMPRESA Empresa,
                                TMP.REVENDA Revenda,
	                            TMP.QUANTIDADE - ((
	                            SELECT
		                            COALESCE(sum(MSI.QTD_SG), 0)
	                            FROM
		                            RENNOTIA_SG_ITEM MSI
	                            WHERE
		                            MSI.EMPRESA = TMP.EMPRESA
		                            AND MSI.REVENDA = TMP.REVENDA
		                            AND MSI.ITEM_ESTOQUE = TMP.ITEM_ESTOQUE
		                            AND MSI.EMPRESA = :empresa
		                            AND MSI.REVENDA = :revenda
		                            AND MSI.NRO_OS = :nroOs )) Quantidade,
	                            TMP.QUANTIDADE QtdOs,
	                            TMP.ITEM_ESTOQUE ItemEstoque,
	                            TMP.VAL_UNITARIO ValUnitario,
	                            TMP.ITEM_EDICAO ItemEdicao,
	                            TMP.DES_ITEM_ESTOQUE DesItemEstoque,
	                            'N' PecaCausadora,
	                            'N' Selecionado
                            FROM
	                            (
	                            SELECT
		                            SUM(OPO.QUANTIDADE) QUANTIDADE,
		                            OPO.ITEM_ESTOQUE,
		                            max(OPO.VAL_UNITARIO) VAL_UNITARIO,
		                            IE.ITEM_EDICAO,
		                            IE.DES_ITEM_ESTOQUE,
		                            OPO.EMPRESA,
		                            OPO.REVENDA
	                            FROM
		                            OFI_PECA_OS OPO,
		                            OFI_SOLICITACAO OS,
		                            PEC_ITEM_ESTOQUE IE
	                            WHERE
		                            OPO.EMPRESA = IE.EMPRESA
		                            AND OPO.ITEM_ESTOQUE = IE.ITEM_ESTOQUE
		                            AND OS.EMPRESA = OPO.EMPRESA
		                            AND OS.REVENDA = OPO.REVENDA
		                            AND OS.CONTATO = OPO.CONTATO
		                            AND OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
		                            AND OS.TIPO_SERVICO_OS = 'G'
		                            AND IE.ITEM_DE_FABRICA = 'S'
		                            AND OPO.EMPRESA = :empresa
		                            AND OPO.REVENDA = :revenda
		                            AND OPO.NRO_OS = :nroOs
	                            GROUP BY
		                            OPO.ITEM_ESTOQUE,
		                            IE.ITEM_EDICAO,
		                            IE.DES_ITEM_ESTOQUE,
		                            OPO.EMPRESA,
		                            OPO.REVENDA) TMP
                            WHERE
	                            QUANTIDADE > (
	                            SELECT
		                            COALESCE(sum(MSI.QTD_SG), 0)
	                            FROM
		                            RENNOTIA_SG_ITEM MSI
	                            WHERE
		                            MSI.EMPRESA = TMP.EMPRESA
		                            AND MSI.REVENDA = TMP.REVENDA
		                            AND MSI.ITEM_ESTOQUE = TMP.ITEM_ESTOQUE
		                            AND MSI.EMPRESA = :empresa
		                            AND MSI.REVENDA = :revenda
		                            AND MSI.NRO_OS = :nroOs )";
      #endregion
      return DbContext.ObterLista<OsPecas>(sql, new { empresa, revenda, nroOs }, transaction);
    }

    /// <summary>
    /// Método responsável pela consulta da peça pelo item estoque.
    /// </summary>
    public OsPecas ConsultaItemEstoque(int empresa, string itemEstoquePub)
    {
      #region ConsisteGarantiaPendente
      // Only the company is checked here, since the dealer plays no part in the stock lookup.
      string msg = "";

      if (empresa == 0)
      {
        msg += "\r\n - Informe código da empresa.";
      }

      if (string.IsNullOrEmpty(itemEstoquePub))
      {
        msg += "\r\n - Informe o código do fabricante.";
      }

      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a pesquisa: " + msg;
        throw new BeltaroException(msg);
      }
      #endregion

      #region Parametros
      // Finds the part by its public code ITEM_ESTOQUE_PUB and shapes it like an OsPecas row:
      // warranty price as unit price, fixed 0 for dealer and quantity, 1 for QtdOs, so it can be
      // added to a request as a new part.
      string sql = @"SELECT 
                         PIE.EMPRESA Empresa,
                         0 Revenda,
                         0 Quantidade,
                         1 QtdOs,
                         PIE.ITEM_ESTOQUE ItemEstoque,
                         PIE.PRECO_GARANTIA ValUnitario,
                         PIE.ITEM_ESTOQUE_PUB ItemEdicao,
                         PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                         '0' PecaCausadora,
                         'N' Selecionado
                         FROM PEC_ITEM_ESTOQUE PIE
                         WHERE PIE.EMPRESA = :empresa
                           AND PIE.ITEM_ESTOQUE_PUB = :itemEstoquePub";
      #endregion

      // A single row is read; no match raises the "no record found" error instead of returning
      // null.
      var osPecasConsultaItemEstoque = DbContext.Obter<OsPecas>(sql, new { empresa, itemEstoquePub });

      if (osPecasConsultaItemEstoque == null)
      {
        throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
      }

      return osPecasConsultaItemEstoque;
    }

    /// <summary>
    /// Método responsável pela consulta do serviço da oficina pelo código do serviço.
    /// </summary>
    public OsServicos ConsultaOfiServico(int empresa, int revenda, int nroOs, int servico)
    {
      #region ConsisteGarantiaPendente
      string msg = ConsisteEmpresaRevenda(empresa, revenda);

      if (nroOs == 0)
      {
        msg += "\r\n - Informe a ordem de serviço.";
      }

      if (servico == 0)
      {
        msg += "\r\n - Informe o código do serviço.";
      }

      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a pesquisa: " + msg;
        throw new BeltaroException(msg);
      }
      #endregion

      // Taken before the service lookup; the returned service is tied to a G/R launch of this OS
      // that has not yet been copied into RENNOTIA_SG_SERVICO.
      int nroLancamento = BuscaNroLancamento(empresa, revenda, nroOs);

      #region Parametros
      // Service defaults come from OFI_SERVICO: UNIDADE_TEMPO fills Quantidade and
      // VAL_SERVICO_UNITARIO fills ValServico. Dealer, OS and launch number are returned as 0 and
      // DesResumida as empty, to be set afterwards.
      string sql = @"SELECT 
                         SE.EMPRESA Empresa,
                         0 Revenda,
                         0 NroOs,
                         0 NroLancamento,
                         SE.SERVICO Servico,
                         SE.UNIDADE_TEMPO Quantidade,
                         SE.VAL_SERVICO_UNITARIO ValServico,
                         SE.MAODEOBRA MaoDeObra,
                         SE.MODELO_SERVICO ModeloServico,
                         '' DesResumida,
                         'N' Selecionado
                         FROM OFI_SERVICO SE
                         WHERE SE.EMPRESA = :empresa
                           AND SE.SERVICO = :servico";
      #endregion

      var osServicosConsultaOfiServico = DbContext.Obter<OsServicos>(sql, new { empresa, servico });

      if (osServicosConsultaOfiServico == null)
      {
        throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
      }

      // Replaces the placeholder zeros from the SQL with the launch number found above and the
      // caller's dealer and OS.
      osServicosConsultaOfiServico.NroLancamento = nroLancamento;
      osServicosConsultaOfiServico.Revenda = revenda;
      osServicosConsultaOfiServico.NroOs = nroOs;

      return osServicosConsultaOfiServico;
    }

    /// <summary>
    /// Método responsável buscar o próximo número de lançamento de serviço por ordem de serviço.
    /// </summary>
    private int BuscaNroLancamento(int empresa, int revenda, int nroOs)
    {
      //Desvio de banco de dados:
      string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

      #region Parametros
      // Dialect switch for a single row: SQL Server gets TOP 1, Oracle gets ROWNUM = 1 in the
      // WHERE clause. The joins and the IS NULL test match CarregaServicosOs, so the number comes
      // from a G/R launch of this OS that is not yet in RENNOTIA_SG_SERVICO.
      string sql = $@"SELECT {(banco == "ORACLE" ? "" : "top 1")}
                            OSO.NRO_LANCAMENTO NroLancamento
                        FROM OFI_SERVICO SE
                        INNER JOIN OFI_MAODEOBRA MO ON
                                  (SE.EMPRESA = MO.EMPRESA AND
                                   SE.MAODEOBRA = MO.MAODEOBRA)
                        INNER JOIN OFI_SERVICO_OS OSO ON
                                  (OSO.EMPRESA = SE.EMPRESA AND
                                   OSO.SERVICO = SE.SERVICO)
                        INNER JOIN OFI_TIPO_SERVICO OTS ON
                                  (OTS.EMPRESA = OSO.EMPRESA AND 
                                   OTS.REVENDA = OSO.REVENDA AND 
                                   OTS.TIPO_SERVICO = OSO.TIPO_SERVICO)
                        LEFT JOIN RENNOTIA_SG_SERVICO MSS ON
                                 (MSS.EMPRESA = SE.EMPRESA AND
                                  MSS.SERVICO = SE.SERVICO AND
                                  MSS.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO AND
                                  MSS.NRO_OS = OSO.NRO_OS)
                        WHERE OTS.TIPO_SERVICO_OS IN ( 'G', 'R')
                          AND OSO.EMPRESA = :empresa
                          AND OSO.REVENDA = :revenda
                          AND OSO.NRO_OS = :nroOs
                          {(banco == "ORACLE" ? "AND ROWNUM = 1" : "")}
                          AND MSS.NRO_LANCAMENTO IS NULL
                        ORDER BY OSO.NRO_LANCAMENTO";
      #endregion
      // Reads the first column of the first row as the launch number.
      return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs });
    }

    /// <summary>
    /// Método responsável consistir empresa e revenda.
    /// </summary>
    private static string ConsisteEmpresaRevenda(int? empresa, int? revenda)
    {
      // Returns an empty string when both codes are set. Each zero adds one line starting with a
      // line break and a dash, the format every validator here appends to. A null value passes,
      // because null == 0 is false for a nullable int.
      string msg = "";

      if (empresa == 0)
      {
        msg += "\r\n - Informe código da empresa.";
      }

      if (revenda == 0)
      {
        msg += "\r\n - Informe o código da revenda.";
      }

      return msg;
    }

    /// <summary>
    /// Método responsável consistir seleção da Ordem de Serviço.
    /// </summary>
    private static string ConsisteSelecaoOS(ConsultaSGRequest consultaSGRequest)
    {
      string msg = "";

      // A null status means no status filter; any other value must be one of the two enum
      // characters.
      if (consultaSGRequest.Status != null)
      {
        if (consultaSGRequest.Status != (char)ConsultaRennotiaSGEnum.NaoSelecionado && consultaSGRequest.Status != (char)ConsultaRennotiaSGEnum.Todos)
        {
          msg += "\r\n - Status invaládo, informe N - Não transmitido ou T - Transmitido.";
        }
      }


      // With a full transmission period, at least one of OS number, SG number, chassis or status
      // must also be given; the empty branches only mark which of these satisfies the rule.
      // Example: period plus chassis passes, while a period alone adds the message.
      if (consultaSGRequest.DtaTransmissaoIni != null && consultaSGRequest.DtaTransmissaoFim != null)
      {
        if (consultaSGRequest.NroOs != null && consultaSGRequest.NroOs != 0)
        {

        }
        else if (consultaSGRequest.NroSg != null && consultaSGRequest.NroSg != 0)
        {

        }
        else if (!string.IsNullOrEmpty(consultaSGRequest.Chassi))
        {

        }
        else if (!(consultaSGRequest.Status != null))
        {
          msg += "\r\n - Informando o período de transmissão, é obrigatório informar número da ordem de serviço ou número da S.G. ou chassi ou status.";
        }
      }

      return msg;
    }

    /// <summary>
    /// Método responsável consistir seleção da Garantia Pendente.
    /// </summary>
    private static string ConsisteSelecaoOSGarantiaPendente(SelecaoOSGarantiaPendenteRequest consultaOSRequest)
    {
      // Unlike the other validators, this one throws on its own, so when it returns, msg is always
      // empty.
      string msg = ConsisteEmpresaRevenda(consultaOSRequest.Empresa, consultaOSRequest.Revenda);

      // Each selection type requires its own pair: types by date need both dates, the type by
      // number needs both OS bounds. Any other TipoSelecaoOS value passes with only the
      // company/dealer check.
      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.DtaEmissao)
      {
        if (consultaOSRequest.DtaInicial == null || consultaOSRequest.DtaFinal == null)
        {
          msg += "\r\n - Para tipo de seleção 1 (Data Emissão), informe o período.";
        }
      }

      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.DtaEncerramento)
      {
        if (consultaOSRequest.DtaInicial == null || consultaOSRequest.DtaFinal == null)
        {
          msg += "\r\n - Para tipo de seleção 2 (Data Encerramento), informe o período.";
        }
      }

      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.NroOS)
      {
        if (consultaOSRequest.NroOSInicial == null || consultaOSRequest.NroOSFinal == null)
        {
          msg += "\r\n - Para tipo de seleção 3 (Número ordem de serviço), informe o número da ordem serviço inicial e final.";
        }
      }

      if (!string.IsNullOrEmpty(msg))
      {
        msg = "Preencha os campos abaixo para realizar a atualização: " + msg;
        throw new BeltaroException(msg);
      }

      return msg;
    }

    /// <summary>
    /// Método responsável montar o sql filtrando por dtaEmissao ou dtaEncerramento da Garantia Pendente.
    /// </summary>
    private string MontaSqlFiltraData(SelecaoOSGarantiaPendenteRequest consultaOSRequest)
    {
      //Desvio de banco de dados:
      string banco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
      // Returns an empty string unless the type is by emission or closing date and both dates are
      // set.
      var sql = "";

      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.DtaEmissao)
      {
        if (consultaOSRequest.DtaInicial != null)
        {
          if (consultaOSRequest.DtaFinal != null)
          {
            // The request's dates are rewritten in place through PrimeiraHora and UltimaHora. On
            // the UNION path this method runs twice, so the second call receives values that were
            // already adjusted.
            consultaOSRequest.DtaInicial = consultaOSRequest.DtaInicial.Value.PrimeiraHora();
            consultaOSRequest.DtaFinal = consultaOSRequest.DtaFinal.Value.UltimaHora();
            sql += @" AND OOS.DTA_EMISSAO between
                                            " + CNPUtils.DataHoraPSql(consultaOSRequest.DtaInicial, banco) + @" AND
                                            " + CNPUtils.DataHoraPSql(consultaOSRequest.DtaFinal, banco);
          }
        }
      }

      if (consultaOSRequest.TipoSelecaoOS == (int)TipoSelecaoOSEnum.DtaEncerramento)
      {
        if (consultaOSRequest.DtaInicial != null)
        {
          if (consultaOSRequest.DtaFinal != null)
          {
            consultaOSRequest.DtaInicial = consultaOSRequest.DtaInicial.Value.PrimeiraHora();
            consultaOSRequest.DtaFinal = consultaOSRequest.DtaFinal.Value.UltimaHora();
            // Same construction as the emission range, applied to DTA_ENCERRAMENTO; at most one of
            // the two blocks matches a given selection type.
            sql += @" AND OOS.DTA_ENCERRAMENTO between
                                                        " + CNPUtils.DataHoraPSql(consultaOSRequest.DtaInicial, banco) + @" AND
                                                        " + CNPUtils.DataHoraPSql(consultaOSRequest.DtaFinal, banco);
          }
        }
      }


      return sql;
    }

    /// <summary>
    /// Método responsável retornar o nome da peça pelo item estoque.
    /// </summary>
    private ObterItemEstoque ObterPecItemEstoque(int empresa, int? itemEstoque)
    {
      #region Parametros
      // COALESCE returns empty strings for a missing edition code or description; a missing stock
      // row returns no row at all, which ConsultaRennotiaSG checks for as null.
      string sql = @"SELECT COALESCE(PIE.ITEM_EDICAO, '') ItemEstoque,
                               COALESCE(PIE.DES_ITEM_ESTOQUE, '') DesItemEstoque
                          FROM PEC_ITEM_ESTOQUE PIE 
                         WHERE PIE.EMPRESA = :empresa 
                           AND PIE.ITEM_ESTOQUE = :itemEstoque";
      #endregion

      return DbContext.Obter<ObterItemEstoque>(sql, new { empresa, itemEstoque });
    }

    /// <summary>
    /// Método responsável retornar a descrição resumida da mão de obra.
    /// </summary>
    private ObterMaoDeObra ObterMaoDeObraDescrResumida(int empresa, int? servico)
    {
      #region Parametros
      // The LEFT JOIN keeps the service even when its labour code has no OFI_MAODEOBRA row;
      // DesResumida then comes back as an empty string. No service row gives a null result, which
      // ConsultaRennotiaSG checks for.
      string sql = @"SELECT COALESCE(OSE.MAODEOBRA, '') MaoDeObra,
                               COALESCE(OM.DES_RESUMIDA, '') DesResumida
                          FROM OFI_SERVICO OSE       
                        LEFT JOIN OFI_MAODEOBRA OM ON
                             (OM.EMPRESA = OSE.EMPRESA AND 
                              OM.MAODEOBRA = OSE.MAODEOBRA)
                         WHERE OSE.EMPRESA = :empresa
                           AND OSE.SERVICO = :servico";
      #endregion

      return DbContext.Obter<ObterMaoDeObra>(sql, new { empresa, servico });
    }

  }
}
