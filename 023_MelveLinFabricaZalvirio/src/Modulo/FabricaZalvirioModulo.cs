/*
 * Reads and writes the workshop data of one service order. It loads the pending customer requests
 * of the order's contact, each with its diagnostics and repair actions, and saves that tree back
 * in one transaction. It stores and reads back a per-order sheet text, choosing the column by the
 * dealer's brand. It loads a questionnaire for the order's contact and saves the answers, which
 * can send internal messages when the score is low. It also assembles the consultant checklist of
 * a check-in, grouped by category. The methods share only gerRevendaModulo, which is built from
 * the module's DbContext, and each query runs independently through Conexao or DbContext.
 */
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Canvas.Draw;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.Mobile.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Zalvirio;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MimeKit;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using MelveLin.CRM;
using MelveLin.DTO.Models.Fabrica.Hyundai;
using MelveLin.DTO.Models.Fabrica.Zalvirio;
using MelveLin.DTO.Models.Mobile;
using iText.IO.Image;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.Fabrica.Zalvirio.Modulo
{
  public partial class FabricaZalvirioModulo : BaseModulo, IDisposable
  {
    /// <summary>
    /// Looks up the brand of a company/dealer pair. ManterBlobFicha and ObterBlobFicha both use it
    /// to decide which sheet column to use. It is built once in the constructor and shares the
    /// module's DbContext.
    /// </summary>
    private readonly GerRevendaModulo gerRevendaModulo;

    /// <summary>
    /// Passes null on to the other constructor, so gerRevendaModulo is built from whatever
    /// DbContext the base class exposes after receiving null.
    /// </summary>
    public FabricaZalvirioModulo() : this(null)
    {

    }

    public FabricaZalvirioModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
      // Runs after the base constructor has stored the context, so the brand helper uses the same
      // DbContext as this module.
      this.gerRevendaModulo = new GerRevendaModulo(this.DbContext);
    }

    #region [Ficha Gerenciamento]
    /// <summary>
    /// Returns the requests (OFI_SOLICITACAO) of the order's contact that have SITUACAO above 1 and
    /// are not yet tied to any service or part line of this order. Each request is filled with its
    /// seller, its diagnostics and each diagnostic's repair actions. Every request costs two extra
    /// queries and every diagnostic one more, so 3 requests with 2 diagnostics each take 1 + 6 + 6
    /// = 13 round trips. An unknown order gives an empty list.
    /// </summary>
    public List<DTO.Models.Fabrica.Zalvirio.ZalvirioFichaGerenciamentoDadosModel> ObterFichaGerenciamento(int empresa, int revenda, int nroOS)
    {
      try
      {
        var listaSolicitacoes = new List<DTO.Models.Fabrica.Zalvirio.ZalvirioFichaGerenciamentoDadosModel>();

        var stringSql = string.Empty;

        // The join uses EMPRESA, REVENDA and CONTATO, so requests are matched to the order through
        // its contact and not its number. The two subqueries drop any request already referenced
        // from OFI_SERVICO_OS or OFI_PECA_OS of this same order.
        stringSql = $@"   select SOL.EMPRESA,
                                           SOL.REVENDA,
                                           SOL.CONTATO,
                                           SOL.NRO_SOLICITACAO,
                                           SOL.DES_SOLICITACAO,
                                           SOL.CONFIRMADO_CLIENTE
                                      from OFI_ORDEM_SERVICO OS
                                     inner join OFI_SOLICITACAO SOL on (OS.EMPRESA = SOL.EMPRESA and
                                                                        OS.REVENDA = SOL.REVENDA and
                                                                        OS.CONTATO = SOL.CONTATO)
                                     where OS.EMPRESA = {empresa}
                                       and OS.REVENDA = {revenda}
                                       and OS.NRO_OS = {nroOS}
                                       and SOL.SITUACAO > 1
                                       and SOL.NRO_SOLICITACAO not in
                                           (select NRO_SOLICITACAO
                                              from OFI_SERVICO_OS SERV
                                             where SERV.EMPRESA = OS.EMPRESA
                                               and SERV.REVENDA = OS.REVENDA 
                                               and SERV.NRO_OS = OS.NRO_OS)
                                       and SOL.NRO_SOLICITACAO not in
                                           (select NRO_SOLICITACAO
                                              from OFI_PECA_OS PECA
                                             where PECA.EMPRESA = OS.EMPRESA
                                               and PECA.REVENDA = OS.REVENDA 
                                               and PECA.NRO_OS = OS.NRO_OS)";

        using (var dsSolicitacoes = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow rowSolicitacoes in dsSolicitacoes.Tables[0].Rows)
          {

            var solicitacao = new DTO.Models.Fabrica.Zalvirio.ZalvirioFichaGerenciamentoDadosModel();

            solicitacao.EMPRESA = rowSolicitacoes["EMPRESA"].ToString().ToInt();
            solicitacao.REVENDA = rowSolicitacoes["REVENDA"].ToString().ToInt();
            solicitacao.CONTATO = rowSolicitacoes["CONTATO"].ToString().ToInt();
            solicitacao.NRO_SOLICITACAO = rowSolicitacoes["NRO_SOLICITACAO"].ToString().ToInt();
            solicitacao.DES_SOLICITACAO = rowSolicitacoes["DES_SOLICITACAO"].ToString();
            solicitacao.CONFIRMADO_CLIENTE = rowSolicitacoes["CONFIRMADO_CLIENTE"].ToString();

            // The seller comes from the check-in of this contact and order. If several check-ins
            // match, the loop overwrites the fields and the last row wins. If none match, VENDEDOR
            // and NOMEVENDEDOR keep the model's defaults.
            stringSql = $@" select MC.VENDEDOR, FV.NOME NOMEVENDEDOR from MOB_CHECKIN MC
                      inner join FAT_VENDEDOR FV on MC.EMPRESA  = FV.EMPRESA
                                                  and MC.REVENDA  = FV.REVENDA
                                                  and MC.VENDEDOR = FV.VENDEDOR
  where MC.EMPRESA = {rowSolicitacoes["EMPRESA"].ToString()}
   and MC.REVENDA = {rowSolicitacoes["REVENDA"].ToString()}
   and MC.CONTATO = {rowSolicitacoes["CONTATO"].ToString()}
   and MC.NRO_OS  = {nroOS.ToString()}";
            using (var dsVendedor = Conexao.GetInstance().GetData(stringSql))
            {
              foreach (DataRow rowVendedor in dsVendedor.Tables[0].Rows)
              {
                solicitacao.VENDEDOR = rowVendedor["VENDEDOR"].ToString().ToInt();
                solicitacao.NOMEVENDEDOR = rowVendedor["NOMEVENDEDOR"].ToString();
              }
            }

            // The ordering by NRO_DIAGNOSTICO fixes the order of the Diagnosticos list that
            // callers and ManterFichaGerenciamento receive back.
            stringSql = $@" select *
  from OFI_DIAGNOSTICO
  where EMPRESA = {rowSolicitacoes["EMPRESA"].ToString()}
   and REVENDA = {rowSolicitacoes["REVENDA"].ToString()}
   and CONTATO = {rowSolicitacoes["CONTATO"].ToString()}
   and NRO_SOLICITACAO = {rowSolicitacoes["NRO_SOLICITACAO"].ToString()}
 order by NRO_SOLICITACAO, NRO_DIAGNOSTICO ";

            using (var dsDiagnosticos = Conexao.GetInstance().GetData(stringSql))
            {
              foreach (DataRow rowDiagnostico in dsDiagnosticos.Tables[0].Rows)
              {
                var diagnostico = new ZalvirioFichaGerenciamentoDiagnosticoModel();
                diagnostico.EMPRESA = rowDiagnostico["EMPRESA"].ToString().ToInt();
                diagnostico.REVENDA = rowDiagnostico["REVENDA"].ToString().ToInt();
                diagnostico.CONTATO = rowDiagnostico["CONTATO"].ToString().ToInt();
                diagnostico.NRO_SOLICITACAO = rowDiagnostico["NRO_SOLICITACAO"].ToString().ToInt();
                diagnostico.NRO_DIAGNOSTICO = rowDiagnostico["NRO_DIAGNOSTICO"].ToString().ToInt();
                diagnostico.DES_DIAGNOSTICO = rowDiagnostico["DES_DIAGNOSTICO"].ToString();


                // The "Empresa" and "Revenda" keys resolve to the EMPRESA and REVENDA columns
                // because DataRow name lookup falls back to case-insensitive matching.
                stringSql = $@" select *
  from OFI_ACAO_REPARO
  where EMPRESA = {rowDiagnostico["Empresa"].ToString()}
   and REVENDA = {rowDiagnostico["Revenda"].ToString()}
   and CONTATO = {rowDiagnostico["CONTATO"].ToString()}
   and NRO_SOLICITACAO = {rowDiagnostico["NRO_SOLICITACAO"].ToString()}
   and NRO_DIAGNOSTICO = {rowDiagnostico["NRO_DIAGNOSTICO"].ToString()}
 order by NRO_SOLICITACAO, NRO_DIAGNOSTICO, NRO_ACAO_REPARO";

                // The repair actions come back ordered by NRO_ACAO_REPARO, so AcaoReparos keeps
                // that order.
                using (var dsAcaoReparos = Conexao.GetInstance().GetData(stringSql))
                {
                  foreach (DataRow rowAcaoReparo in dsAcaoReparos.Tables[0].Rows)
                  {
                    var acaoReparo = new ZalvirioFichaGerenciamentoAcaoReparoModel();
                    acaoReparo.EMPRESA = rowAcaoReparo["EMPRESA"].ToString().ToInt();
                    acaoReparo.REVENDA = rowAcaoReparo["REVENDA"].ToString().ToInt();
                    acaoReparo.CONTATO = rowAcaoReparo["CONTATO"].ToString().ToInt();
                    acaoReparo.NRO_SOLICITACAO = rowAcaoReparo["NRO_SOLICITACAO"].ToString().ToInt();
                    acaoReparo.NRO_DIAGNOSTICO = rowAcaoReparo["NRO_DIAGNOSTICO"].ToString().ToInt();
                    acaoReparo.NRO_ACAO_REPARO = rowAcaoReparo["NRO_ACAO_REPARO"].ToString().ToInt();
                    acaoReparo.DES_ACAO_REPARO = rowAcaoReparo["DES_ACAO_REPARO"].ToString();

                    diagnostico.AcaoReparos.Add(acaoReparo);
                  }
                }

                // A diagnostic is attached only after its repair actions have been loaded, so each
                // one reaches the request complete.
                solicitacao.Diagnosticos.Add(diagnostico);
              }
            }

            listaSolicitacoes.Add(solicitacao);
          }
        }
        return listaSolicitacoes;
      }
      catch (Exception ex)
      {
        // Only the message is kept, so callers see a plain Exception and lose the original type,
        // inner exception and stack trace. The same wrapping is repeated in the other readers
        // below.
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Replaces, for each request in the list, all of its stored diagnostics and repair actions
    /// with the ones in the model, then writes CONFIRMADO_CLIENTE. It returns true only after the
    /// commit. On any error it rolls back and rethrows, so it never returns false. An empty list
    /// commits an empty transaction and returns true.
    /// </summary>
    public bool ManterFichaGerenciamento(List<ZalvirioFichaGerenciamentoDadosModel> fichaGerenciamento)
    {
      var strSql = string.Empty;
      var retorno = false;
      // The transaction is opened before the try block, so a failure to open it is not rolled
      // back. Every statement below passes trans and so takes part in it.
      var trans = this.DbContext.BeginTrasaction();
      try
      {
        foreach (var ficha in fichaGerenciamento)
        {
          // Repair actions are deleted before diagnostics, so no repair row is left pointing at a
          // diagnostic that has just been removed. Both deletes are keyed by request only, so
          // diagnostics missing from the model are removed, not kept.
          strSql = @" delete from OFI_ACAO_REPARO 
                                  where EMPRESA         = :Empresa
                                    and REVENDA         = :Revenda
                                    and CONTATO         = :Contato
                                    and NRO_SOLICITACAO = :NroSolicitacao";

          this.DbContext.Execute(strSql, new
          {
            Empresa = ficha.EMPRESA,
            Revenda = ficha.REVENDA,
            Contato = ficha.CONTATO,
            NroSolicitacao = ficha.NRO_SOLICITACAO
          }, trans);

          strSql = @" delete from OFI_DIAGNOSTICO 
                                   where EMPRESA         = :Empresa
                                     and REVENDA         = :Revenda
                                     and CONTATO         = :Contato
                                     and NRO_SOLICITACAO = :NroSolicitacao";

          this.DbContext.Execute(strSql, new
          {
            Empresa = ficha.EMPRESA,
            Revenda = ficha.REVENDA,
            Contato = ficha.CONTATO,
            NroSolicitacao = ficha.NRO_SOLICITACAO
          }, trans);

          foreach (var diagnostico in ficha.Diagnosticos)
          {
            // Inserts take the keys from each diagnostic and not from the request. The caller must
            // keep EMPRESA, REVENDA, CONTATO and NRO_SOLICITACAO equal to the parent's, or rows
            // land under a request that was never cleared.
            strSql = @" insert into OFI_DIAGNOSTICO(EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_DIAGNOSTICO, DES_DIAGNOSTICO) 
                                       values( :Empresa,
                                               :Revenda,
                                               :Contato,
                                               :NroSolicitacao,
                                               :NroDiagnostico,
                                               :DesDiagnostico)";

            this.DbContext.Execute(strSql, new
            {
              Empresa = diagnostico.EMPRESA,
              Revenda = diagnostico.REVENDA,
              Contato = diagnostico.CONTATO,
              NroSolicitacao = diagnostico.NRO_SOLICITACAO,
              NroDiagnostico = diagnostico.NRO_DIAGNOSTICO,
              DesDiagnostico = diagnostico.DES_DIAGNOSTICO
            }, trans);

            foreach (var acaoReparo in diagnostico.AcaoReparos)
            {
              // Each repair action is inserted after its diagnostic, with the same key rule: its
              // first five keys must match the parent diagnostic's.
              strSql = @" insert into OFI_ACAO_REPARO(EMPRESA,REVENDA,CONTATO,NRO_SOLICITACAO,NRO_DIAGNOSTICO,NRO_ACAO_REPARO,DES_ACAO_REPARO)
                                          values( :Empresa,
                                                  :Revenda,
                                                  :Contato,
                                                  :NroSolicitacao,
                                                  :NroDiagnostico,
                                                  :NroAcaoReparo,
                                                  :DesAcaoReparo)";

              this.DbContext.Execute(strSql, new
              {
                Empresa = acaoReparo.EMPRESA,
                Revenda = acaoReparo.REVENDA,
                Contato = acaoReparo.CONTATO,
                NroSolicitacao = acaoReparo.NRO_SOLICITACAO,
                NroDiagnostico = acaoReparo.NRO_DIAGNOSTICO,
                NroAcaoReparo = acaoReparo.NRO_ACAO_REPARO,
                DesAcaoReparo = acaoReparo.DES_ACAO_REPARO
              }, trans);
            }
          }

          // If no request row matches these keys, the update changes nothing and no error is
          // raised here.
          strSql = @" update OFI_SOLICITACAO 
                                    set CONFIRMADO_CLIENTE = :ConfirmadoCliente
                                    where EMPRESA           = :Empresa
                                        and REVENDA         = :Revenda
                                        and CONTATO         = :Contato
                                        and NRO_SOLICITACAO = :NroSolicitacao";

          this.DbContext.Execute(strSql, new
          {
            ConfirmadoCliente = ficha.CONFIRMADO_CLIENTE,
            Empresa = ficha.EMPRESA,
            Revenda = ficha.REVENDA,
            Contato = ficha.CONTATO,
            NroSolicitacao = ficha.NRO_SOLICITACAO
          }, trans);
        }

        // Commit happens once, after every request has been processed, so a failure on any one of
        // them undoes the changes for all of them.
        this.DbContext.CommitTransaction(trans);
        retorno = true;
      }
      catch (Exception)
      {
        this.DbContext.RollbackTransaction(trans);
        throw;
      }

      return retorno;
    }

    /// <summary>
    /// Stores the sheet text of one order and returns true, or throws. An empty string is rejected
    /// explicitly. A null ficha fails on Length and is rewrapped by the catch, so both cases reach
    /// the caller as a plain Exception.
    /// </summary>
    public bool ManterBlobFicha(int empresa, int revenda, int nroOS, string ficha)
    {
      var strSql = string.Empty;
      var retorno = false;
      try
      {
        if (ficha.Length == 0)
        {
          throw new Exception("Ficha não está em formato correto, arquivo com length igual á zero.");
        }

        var marca = this.gerRevendaModulo.ObterMarca(empresa, revenda);
        // For HOND and RENNOTIA brands the sheet goes in INSPECAO_FINAL and is upserted. For every
        // other brand, FICHA is replaced by delete plus insert. ObterBlobFicha must use the same
        // brand rule to read the column back.
        if (CNPMarcas.VerificaMarca(marca, "HOND") || CNPMarcas.VerificaMarca(marca, "RENNOTIA"))
        {
          // One anonymous object serves both the existence check and the write, and its property
          // names supply the :empresa, :revenda, :nroOS and :ficha parameters.
          var param = new { empresa, revenda, nroOS, ficha };

          // An existing row is updated in place and only INSPECAO_FINAL changes, so any FICHA
          // already stored on that row is kept. Without a row a new one is inserted with
          // INSPECAO_FINAL only.
          if (ExisteRegistro("MOB_FICHA_GERENCIAMENTO", @"EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NRO_OS = :nroOS", param))
          {
            strSql = @"Update MOB_FICHA_GERENCIAMENTO 
                                        Set INSPECAO_FINAL = :ficha 
                                        Where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and NRO_OS = :nroOS";
          }
          else
          {
            strSql = @"Insert into MOB_FICHA_GERENCIAMENTO (EMPRESA, REVENDA, NRO_OS, INSPECAO_FINAL) 
                                         Values (:empresa, :revenda, :nroOS, :ficha)";
          }

          this.DbContext.Execute(strSql, param);
        }
        else
        {
          // The delete goes through Conexao and the insert through DbContext, outside any
          // transaction here. A failed insert therefore leaves the order with no row, and any
          // INSPECAO_FINAL stored before is lost by the delete.
          strSql = $@" delete from MOB_FICHA_GERENCIAMENTO  where EMPRESA = {empresa.ToString()}
   and REVENDA = {revenda.ToString()}
   and NRO_OS  = {nroOS.ToString()}";
          Conexao.GetInstance().ManipulasiData(strSql);

          strSql = @" insert into MOB_FICHA_GERENCIAMENTO(EMPRESA, REVENDA, NRO_OS, FICHA)  values(:empresa, :revenda, :nroOS, :ficha)";
          this.DbContext.Execute(strSql, new { empresa, revenda, nroOS, ficha });
        }
        retorno = true;
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return retorno;
    }

    /// <summary>
    /// Returns the stored sheet of one order, or an empty string when no row exists. If several
    /// rows match, the last one read wins.
    /// </summary>
    public string ObterBlobFicha(int empresa, int revenda, int nroOS)
    {
      var retorno = string.Empty;
      try
      {
        string stringSql = string.Empty;
        string marca = this.gerRevendaModulo.ObterMarca(empresa, revenda);
        bool ehLorneren = CNPMarcas.VerificaMarca(marca, "HOND") || CNPMarcas.VerificaMarca(marca, "RENNOTIA");

        // Whichever column is chosen is aliased as FICHA, so the row is always read by that one
        // name. For a HOND dealer the text becomes "select INSPECAO_FINAL FICHA from
        // MOB_FICHA_GERENCIAMENTO ...".
        stringSql = $@" select { (ehLorneren ? " INSPECAO_FINAL " : " FICHA ")} FICHA  from MOB_FICHA_GERENCIAMENTO  where EMPRESA = {empresa.ToString()}
   and REVENDA = {revenda.ToString()}
   and NRO_OS  = {nroOS.ToString()}";
        using (var dsBlobFicha = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow rowBlolbFicha in dsBlobFicha.Tables[0].Rows)
          {
            retorno = rowBlolbFicha["FICHA"].ToString();
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return retorno;
    }
    #endregion

    #region [Resposta Questionario]
    /// <summary>
    /// Finds the order's contact, then the questionnaire code configured for the dealer in
    /// OFI_PARAMETRO, then the header data for that contact and questionnaire, and hands off to
    /// BuscaQuestao to load the questions into the same object. Retorno.Sucesso is set only when a
    /// header row is found. Otherwise the caller gets the default object.
    /// </summary>
    public TResultadoBuscaQuestionario ObterQuestionario(int empresa, int revenda, int nroOS)
    {
      var retorno = new TResultadoBuscaQuestionario();
      var strSql = string.Empty;
      int contato = 0;
      int questCod = 0;

      try
      {
        strSql = @" select CONTATO " +
                 "  from OFI_ORDEM_SERVICO " +
                 "  where EMPRESA = " + empresa.ToString() +
                 "   and REVENDA = " + revenda.ToString() +
                 "   and NRO_OS  = " + nroOS.ToString();

        using (var dsOrdemServico = Conexao.GetInstance().GetData(strSql))
        {
          // If the order is not found, contato stays 0 and the header query then searches for
          // contact 0, normally returning no row.
          foreach (DataRow rowOrdemServico in dsOrdemServico.Tables[0].Rows)
          {
            contato = rowOrdemServico["CONTATO"].ToString().ToInt();
          }
        }

        strSql = @" SELECT QUEST_FICHA_GERENCIAMENTO " +
                 "   FROM OFI_PARAMETRO " +
                 "  WHERE EMPRESA = " + empresa.ToString() +
                 "   AND REVENDA = " + revenda.ToString();

        using (var dsParametro = Conexao.GetInstance().GetData(strSql))
        {

          // Rows[0] assumes OFI_PARAMETRO has a row for this dealer. Without one an index error is
          // raised and rewrapped by the catch below.
          questCod = dsParametro.Tables[0].Rows[0]["QUEST_FICHA_GERENCIAMENTO"].ToString().ToInt();
        }

        // CAC_QUESTIONARIO and FAT_CLIENTE are joined through the WHERE clause. Only the order is
        // left-joined, so NRO_OS is empty when the contact has no order, and a contact with
        // several orders yields one row for each.
        strSql = @" SELECT CCO.EMPRESA,
           CCO.REVENDA,
           CCO.CONTATO,
           CQU.QUESTIONARIO,
           CQU.DES_QUESTIONARIO,
           CCO.CLIENTE,
           FC.NOME,
           OOS.NRO_OS
    FROM  CAC_QUESTIONARIO CQU,
          FAT_CLIENTE FC,
          CAC_CONTATO CCO
          LEFT JOIN OFI_ORDEM_SERVICO OOS
            ON CCO.CONTATO = OOS.CONTATO
           AND CCO.EMPRESA = OOS.EMPRESA
           AND CCO.REVENDA = OOS.REVENDA
    WHERE CCO.EMPRESA = " + empresa.ToString() +
 "     AND CCO.REVENDA = " + revenda.ToString() +
 "     AND CCO.CONTATO = " + contato.ToString() +
 "     AND CQU.QUESTIONARIO = " + questCod.ToString() +
 @"     AND CQU.EMPRESA = CCO.EMPRESA 
      AND FC.CLIENTE = CCO.CLIENTE ";

        using (var dsQuestionario = Conexao.GetInstance().GetData(strSql))
        {
          foreach (DataRow rowQuestionario in dsQuestionario.Tables[0].Rows)
          {
            retorno.Codigo = rowQuestionario["QUESTIONARIO"].ToString().ToInt();
            retorno.Descricao = rowQuestionario["DES_QUESTIONARIO"].ToString();
            retorno.Cliente = rowQuestionario["CLIENTE"].ToString().ToInt();
            retorno.NomeCliente = rowQuestionario["NOME"].ToString();
            retorno.Contato = rowQuestionario["CONTATO"].ToString().ToInt();
            retorno.Empresa.Empresa = rowQuestionario["EMPRESA"].ToString().ToInt();
            retorno.Empresa.Revenda = rowQuestionario["REVENDA"].ToString().ToInt();
            retorno.NroOS = rowQuestionario["NRO_OS"].ToString().ToInt();

            // The object is passed by ref so BuscaQuestao can add the questions to the header that
            // has just been filled.
            new PesquisaDeCaixaModulo().BuscaQuestao(retorno.Empresa.Empresa, retorno.Codigo, ref retorno, 0);
            retorno.Retorno.Sucesso = true;

            // Only the first header row is used, which also discards the extra rows a contact with
            // several orders produces.
            break;
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return retorno;
    }

    /// <summary>
    /// Saves one questionnaire answer. If Respondeu is false, only a header row with the dealer's
    /// default reason is stored. If it is true, the header, every item and justification, the
    /// score, and low-score messages are stored. In both cases the pending row in
    /// CAC_QUESTIONARIO_RESPONDER is then removed. The result is true only when at least one
    /// message was inserted, so a successful save without a message returns false.
    /// </summary>
    public bool ManterQuestionario(ZalvirioRespostaModel resposta)
    {
      bool retorno = false;
      // Used only when the answered path finds NOTA_MINIMA_REC empty. With the default of 4,
      // scores 0 to 3 trigger the low-score messages.
      int notaMinpesquisa = 4;
      int motivo;
      int codResposta;
      string strSql = string.Empty;
      string strClientName = string.Empty;
      string strUsuario = string.Empty;
      string strUserName = string.Empty;
      string strInfo = string.Empty;
      string strEmails = string.Empty;
      try
      {
        if (!resposta.Respondeu)
        {
          strSql = @" SELECT MOTIVO_PADRAO_PESQUISA, NOTA_MINIMA_REC " +
                   "   FROM CAC_PARAMETRO " +
                   "  WHERE EMPRESA = " + resposta.Empresa.ToString() +
                   "   AND REVENDA = " + resposta.Revenda.ToString();

          using (var dsCacParametro = Conexao.GetInstance().GetData(strSql))
          {
            // Rows[0] assumes a CAC_PARAMETRO row for the dealer. With no default reason
            // configured, an unanswered questionnaire cannot be saved and the method throws.
            if (string.IsNullOrEmpty(dsCacParametro.Tables[0].Rows[0]["MOTIVO_PADRAO_PESQUISA"].ToString()))
            {
              throw new Exception("Motivo para não preenchimento do questionário não definido.");
            }

            motivo = dsCacParametro.Tables[0].Rows[0]["MOTIVO_PADRAO_PESQUISA"].ToString().ToInt();
          }
        }
        else
        {

          strSql = @" SELECT NOTA_MINIMA_REC " +
                   "   FROM CAC_PARAMETRO " +
                   "  WHERE EMPRESA = " + resposta.Empresa.ToString() +
                   "   AND REVENDA = " + resposta.Revenda.ToString();

          using (var dsCacParametro = Conexao.GetInstance().GetData(strSql))
          {
            if (!string.IsNullOrEmpty(dsCacParametro.Tables[0].Rows[0]["NOTA_MINIMA_REC"].ToString()))
            {
              notaMinpesquisa = dsCacParametro.Tables[0].Rows[0]["NOTA_MINIMA_REC"].ToString().ToInt();
            }

            // -1 marks the answered path. Every later branch tests motivo == -1 to choose between
            // saving items and saving a reason.
            motivo = -1;
          }
        }

        // Everything below runs once per returned row. If the contact, client or forwarded user is
        // missing, nothing is written and false is returned.
        strSql = @" SELECT FC.NOME, FC.FISJUR, GU.USUARIO, (GU.NOME) NOME_USUARIO " +
                 "   FROM CAC_CONTATO CC, " +
                 "        FAT_CLIENTE FC, " +
                 "        GER_USUARIO GU " +
                 "   WHERE CC.EMPRESA = " + resposta.Empresa.ToString() +
                 "   AND CC.REVENDA = " + resposta.Revenda.ToString() +
                 "   AND CC.CONTATO = " + resposta.Contato.ToString() +
                 @"   AND GU.USUARIO = USUARIO_ENCAMINHADO
    AND FC.CLIENTE = CC.CLIENTE ";


        using (var dsResposta = Conexao.GetInstance().GetData(strSql))
        {
          foreach (DataRow rowResposta in dsResposta.Tables[0].Rows)
          {
            strClientName = rowResposta["NOME"].ToString();

            // PESSOA_CONTATO is limited to 30 characters. For FISJUR "J" the name is cut at its
            // first space when that space lies within the first 30 characters, keeping one
            // character fewer than the space's position, and a name without a space gives at most
            // 29. "ACME" stays "ACME", while a 40-letter name with no space keeps 29. Other names
            // keep up to 30 characters.
            int tamNome = 30;

            if (rowResposta["FISJUR"].ToString() == "J")
            {
              if (strClientName.IndexOf(" ") < tamNome && strClientName.IndexOf(" ") > 0)
                tamNome = strClientName.IndexOf(" ");
              strClientName = strClientName.Substring(0, Math.Min(tamNome - 1, strClientName.Length));
            }
            else
              strClientName = strClientName.Substring(0, strClientName.Length > tamNome ? tamNome : strClientName.Length);

            strUsuario = rowResposta["USUARIO"].ToString();
            strUserName = rowResposta["NOME_USUARIO"].ToString();

            // The new RESPOSTA key is obtained before the insert and is reused for all item rows
            // of this answer.
            codResposta = new FuncoesGerais().BuscaProximoNumero(1, 1, "CAC_RESPOSTA", "RESPOSTA", 1);

            DateTime dataEnvio = DateTime.Now;
            // There are four INSERT variants. MOTIVO is added only on the unanswered path, and
            // NRO_OS only when it is positive. An answered questionnaire with NroOS 0 uses the
            // second variant, with neither column.
            if (motivo == -1)
            {
              if (resposta.NroOS > 0)
              {
                // USUARIO is written unquoted as read, and the date is formatted by
                // CNPUtils.DataHoraPSql for the database named by Conexao.BancoDados(). Quotes in
                // the name are doubled so the literal stays closed.
                strSql = @" INSERT INTO CAC_RESPOSTA(RESPOSTA, EMPRESA,  REVENDA,  QUESTIONARIO, CLIENTE,  USUARIO,  CONTATO,  NRO_OS,   DTA_RESPOSTA, PESSOA_CONTATO)" +
                         "VALUES(" + codResposta.ToString() +
                         ", " + resposta.Empresa.ToString() +
                         ", " + resposta.Revenda.ToString() +
                         ", " + resposta.Questionario.ToString() +
                         ", " + resposta.Cliente.ToString() +
                         ", " + strUsuario +
                         ", " + resposta.Contato.ToString() +
                         ", " + resposta.NroOS.ToString() +
                         ", " + CNPUtils.DataHoraPSql(dataEnvio, Conexao.BancoDados()) +
                         ", '" + strClientName.Replace("'", "''") + "')";
              }
              else
              {
                strSql = @" INSERT INTO CAC_RESPOSTA(RESPOSTA, EMPRESA,  REVENDA,  QUESTIONARIO, CLIENTE,  USUARIO,  CONTATO,  DTA_RESPOSTA, PESSOA_CONTATO)" +
                         "VALUES(" + codResposta.ToString() +
                         ", " + resposta.Empresa.ToString() +
                         ", " + resposta.Revenda.ToString() +
                         ", " + resposta.Questionario.ToString() +
                         ", " + resposta.Cliente.ToString() +
                         ", " + strUsuario +
                         ", " + resposta.Contato.ToString() +
                         ", " + CNPUtils.DataHoraPSql(dataEnvio, Conexao.BancoDados()) +
                         ", '" + strClientName.Replace("'", "''") + "')";
              }
            }
            else
            {
              if (resposta.NroOS > 0)
              {
                strSql = @" INSERT INTO CAC_RESPOSTA(RESPOSTA, EMPRESA,  REVENDA,  QUESTIONARIO, CLIENTE,  USUARIO,  CONTATO,  NRO_OS,   DTA_RESPOSTA, PESSOA_CONTATO,MOTIVO)" +
                         "VALUES(" + codResposta.ToString() +
                         ", " + resposta.Empresa.ToString() +
                         ", " + resposta.Revenda.ToString() +
                         ", " + resposta.Questionario.ToString() +
                         ", " + resposta.Cliente.ToString() +
                         ", " + strUsuario +
                         ", " + resposta.Contato.ToString() +
                         ", " + resposta.NroOS.ToString() +
                         ", " + CNPUtils.DataHoraPSql(dataEnvio, Conexao.BancoDados()) +
                         ", '" + strClientName.Replace("'", "''") + "', " + motivo.ToString() + ")";
              }
              else
              {
                strSql = @" INSERT INTO CAC_RESPOSTA(RESPOSTA, EMPRESA,  REVENDA,  QUESTIONARIO, CLIENTE,  USUARIO,  CONTATO,  DTA_RESPOSTA, PESSOA_CONTATO,MOTIVO)" +
                         "VALUES(" + codResposta.ToString() +
                         ", " + resposta.Empresa.ToString() +
                         ", " + resposta.Revenda.ToString() +
                         ", " + resposta.Questionario.ToString() +
                         ", " + resposta.Cliente.ToString() +
                         ", " + strUsuario +
                         ", " + resposta.Contato.ToString() +
                         ", " + CNPUtils.DataHoraPSql(dataEnvio, Conexao.BancoDados()) +
                         ", '" + strClientName.Replace("'", "''") + "', " + motivo.ToString() + ")";
              }
            }

            Conexao.GetInstance().ManipulasiData(strSql);

            if (motivo == -1)
            {
              foreach (var item in resposta.ItemRespostas)
              {
                // DES_RESPOSTA is added to both the column list and the values only when the
                // description is non-empty, so the counts match. Questao 5 and Escolha 2 for
                // answer 123 in company 1 give "(RESPOSTA, EMPRESA, QUESTAO, ESCOLHA )VALUES(123,
                // 1, 5, 2)".
                strSql = @" INSERT INTO CAC_RESPOSTA_ITEM(RESPOSTA, EMPRESA, QUESTAO, ESCOLHA  ";
                if (!string.IsNullOrEmpty(item.Descricao))
                {
                  strSql = strSql + @", DES_RESPOSTA)" +
                     "VALUES(";
                }
                else
                {
                  strSql = strSql + ")" +
                     "VALUES(";
                }

                strSql = strSql + @"" + codResposta.ToString() + ", " +
             resposta.Empresa.ToString() + ", " +
             item.Questao.ToString() + ", " +
             item.Escolha.ToString() + "";

                if (!string.IsNullOrEmpty(item.Descricao))
                {
                  strSql = strSql + @", '" + item.Descricao.Replace("'", "''") + "' ";
                }

                strSql = strSql + ")";

                Conexao.GetInstance().ManipulasiData(strSql);

                // A justification is stored as a second item row under the same answer, using its
                // own Questao and Escolha and the same optional-description rule.
                if (item.Justificativa != null)
                {
                  strSql = " INSERT INTO CAC_RESPOSTA_ITEM(RESPOSTA, EMPRESA, QUESTAO, ESCOLHA ";
                  if (!string.IsNullOrEmpty(item.Justificativa.Descricao))
                  {
                    strSql = strSql + @", DES_RESPOSTA)" +
                       "VALUES(";
                  }
                  else
                  {
                    strSql = strSql + ")" +
                       "VALUES(";
                  }

                  strSql = strSql + @"" + codResposta.ToString() + ", " +
               resposta.Empresa.ToString() + ", " +
               item.Justificativa.Questao.ToString() + ", " +
               item.Justificativa.Escolha.ToString() + "";

                  if (!string.IsNullOrEmpty(item.Justificativa.Descricao))
                  {
                    strSql = strSql + @", '" + item.Justificativa.Descricao.Replace("'", "''") + "' ";
                  }

                  strSql = strSql + ")";

                  Conexao.GetInstance().ManipulasiData(strSql);
                }
              }

              // A score of -1 or lower means no score was given. Then CAC_CONTATO is left
              // unchanged and no messages are sent.
              if (resposta.Nota > -1)
              {
                strSql = @" UPDATE CAC_CONTATO " +
                            "   SET NOTA_QUESTIONARIO = " + resposta.Nota.ToString() +
                            " WHERE EMPRESA = " + resposta.Empresa.ToString() +
                            "   AND REVENDA = " + resposta.Revenda.ToString() +
                            "   AND CONTATO = " + resposta.Contato.ToString();

                Conexao.GetInstance().ManipulasiData(strSql);

                // Messages go out only below the threshold. With a minimum of 4, a score of 3
                // notifies and a score of 4 does not.
                if (resposta.Nota < notaMinpesquisa)
                {
                  strInfo = "Pesquisa de caixa resultou em insatisfação. " +
  "@Contato: " + resposta.Contato.ToString() +
  "@Usuário: " + strUsuario + " - " + strUserName +
  "@Cliente: " + resposta.Cliente.ToString() + " - " + strClientName;

                  // The @ markers become line breaks, so any @ inside the user or client name also
                  // turns into a line break.
                  strInfo = strInfo.Replace("@", System.Environment.NewLine);

                  strEmails = string.Empty;

                  strSql = @" SELECT USUARIO_PESQUISA_RECLAME " +
                      "   FROM CAC_PARAMETRO " +
                      "  WHERE EMPRESA = " + resposta.Empresa.ToString() +
                      "   AND REVENDA = " + resposta.Revenda.ToString();

                  using (var dsParametro = Conexao.GetInstance().GetData(strSql))
                  {
                    foreach (DataRow rowParametro in dsParametro.Tables[0].Rows)
                    {
                      // USUARIO_PESQUISA_RECLAME holds comma-separated user codes. If several
                      // parameter rows exist, the last one wins.
                      strEmails = rowParametro["USUARIO_PESQUISA_RECLAME"].ToString();
                    }
                  }

                  if (strEmails.Length > 0)
                  {
                    // Each code is inserted unquoted as USUARIO_DESTINO, with one message per
                    // code. Each insert sets the method's result to true.
                    string[] arrEmails = strEmails.Split(',');
                    foreach (var email in arrEmails)
                    {
                      retorno = true;
                      strSql = @" Insert into GER_MENSAGEM " +
                                " (DTA_MENSAGEM, USUARIO_ORIGEM, USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO)" +
                                " values( " + CNPUtils.DataHoraPSql(dataEnvio, Conexao.BancoDados()) + "," +
                                strUsuario + "," +
                                 email + ",'INSATISFAÇÃO DO CLIENTE','" + strInfo.Replace("'", "''") + "','N')";

                      Conexao.GetInstance().ManipulasiData(strSql);

                    }
                  }
                }
              }
            }
            // Runs on both paths, once per contact row, removing the pending questionnaire entry
            // for this device.
            strSql = @" DELETE FROM CAC_QUESTIONARIO_RESPONDER " +
             "  WHERE EMPRESA = " + resposta.Empresa.ToString() +
             "   AND REVENDA = " + resposta.Revenda.ToString() +
             "   AND CONTATO = " + resposta.Contato.ToString() +
             "   AND DISPOSITIVO = " + resposta.Dispositivo.ToString();

            Conexao.GetInstance().ManipulasiData(strSql);
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }

      return retorno;
    }
    #endregion

    #region [CheckList Consultor]
    /// <summary>
    /// Fills the header through Obter, then creates one stage for each category that has items in
    /// the check-in. Each stage holds one sub-stage listing that category's items as steps.
    /// Categories sharing the same prefix before "-" still become separate stages.
    /// </summary>
    public DadosChecklistModel dadosChecklistConsultor(int pEmpresa, int pRevenda, int pNroCheckin)
    {
      var stringSql = string.Empty;
      var model = new DadosChecklistModel();
      try
      {
        stringSql = $@"       select MC.DTA_CHECKIN DtaHoraCheckin,
                                                       FC.NOME NomeCliente, 
                                                       GR.NOME_FANTASIA NomeFantasia, 
                                                       VM.DES_MODELO DesModelo, 
                                                       OFS.PLACA Placa,
                                                       FV.NOME NomeVendedor
                                                  from MOB_CHECKIN MC
                                            inner join FAT_CLIENTE FC on (FC.CLIENTE = MC.CLIENTE)
                                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = MC.EMPRESA and
                                                                        FV.REVENDA = MC.REVENDA and
                                                                        MC.VENDEDOR = FV.VENDEDOR)
                                            inner join GER_REVENDA GR on (GR.EMPRESA = MC.EMPRESA and
                                                                        GR.REVENDA = MC.REVENDA)
                                            left join OFI_ATENDIMENTO OAT on (OAT.EMPRESA = MC.EMPRESA and
                                                                            OAT.REVENDA = MC.REVENDA and
                                                                            OAT.CONTATO = MC.CONTATO)
                                            left join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OAT.CHASSI)
                                            left join VEI_MODELO VM on (VM.EMPRESA = OAT.EMPRESA and
                                                                        VM.MODELO = OFS.MODELO)
                                                where MC.EMPRESA = {pEmpresa}
                                                  and MC.REVENDA = {pRevenda} 
                                                  and MC.NRO_CHECKIN = {pNroCheckin}";

        // The column aliases match property names of DadosChecklistModel so that Obter can fill
        // the header.
        model = Conexao.GetInstance().Obter<DadosChecklistModel>(stringSql);

        stringSql = $@"    select MCC.CATEGORIA, MCC.DESCRICAO DES_CATEGORIA
                                       from MOB_CHECKIN_ITEM_CHECKLIST MCIC
                                 inner join MOB_ITEM_CHECKLIST MIC on (MCIC.EMPRESA = MIC.EMPRESA and
                                                                       MCIC.ITEM_CHECKLIST = MIC.ITEM_CHECKLIST)
                                 inner join MOB_CHECKLIST_CATEGORIA MCC on (MIC.EMPRESA = MCC.EMPRESA and
                                                                            MIC.CATEGORIA = MCC.CATEGORIA)
                                      where MCIC.EMPRESA = {pEmpresa}
                                        and MCIC.REVENDA = {pRevenda}
                                        and MCIC.NRO_CHECKIN = {pNroCheckin}
                                   group by MCC.CATEGORIA, MCC.DESCRICAO";

        using (var dsItems = Conexao.GetInstance().GetData(stringSql))
        {
          foreach (DataRow row in dsItems.Tables[0].Rows)
          {
            var checkList = new CheckListConsultorModel();
            var etapaChecklist = new CheckListConsultorEtapaModel();
            // A description with a dash after its first character is split into stage and
            // sub-stage. "Entrada-Externo" gives stage "Entrada" and sub-stage "Externo", and text
            // after a second dash is dropped. Without such a dash, both take the whole
            // description.
            if (row["DES_CATEGORIA"].ToString().IndexOf('-') > 0)
            {
              string[] etapa = row["DES_CATEGORIA"].ToString().Split('-');

              checkList.Etapa = etapa[0];
              etapaChecklist.SubEtapa = etapa[1];
            }
            else
            {
              checkList.Etapa = row["DES_CATEGORIA"].ToString();
              etapaChecklist.SubEtapa = row["DES_CATEGORIA"].ToString();
            }


            // The evidence join is a left join, so an item without a photo still appears. An item
            // with several evidence rows appears once per row.
            stringSql = $@"       select MCC.DESCRICAO DES_CATEGORIA,
                                                       MIC.DESCRICAO DESC_ITEM,
                                                       MCIC.ITEM_OK,
                                                       MCIC.OBSERVACAO,
                                                       MCE.ID_ITEMCHECK,
                                                       MIC.TIPO
                                                  from MOB_CHECKIN_ITEM_CHECKLIST MCIC
                                            inner join MOB_ITEM_CHECKLIST MIC on (MCIC.EMPRESA = MIC.EMPRESA and
                                                                                  MCIC.ITEM_CHECKLIST = MIC.ITEM_CHECKLIST)
                                            inner join MOB_CHECKLIST_CATEGORIA MCC on (MIC.EMPRESA = MCC.EMPRESA and
                                                                                       MIC.CATEGORIA = MCC.CATEGORIA)
                                             left join MOB_CHECKIN_EVIDENCIA MCE on (MCIC.EMPRESA = MCE.EMPRESA and
                                                                                     MCIC.REVENDA = MCE.REVENDA and
                                                                                     MCIC.NRO_CHECKIN = MCE.NRO_CHECKIN and
                                                                                     MCIC.ITEM_CHECKLIST = MCE.ID_ITEMCHECK)
                                                 where MCIC.EMPRESA = {pEmpresa}
                                                   and MCIC.REVENDA = {pRevenda}
                                                   and MCIC.NRO_CHECKIN = {pNroCheckin}
                                                   and MIC.CATEGORIA = {row["CATEGORIA"].ToString()}
                                              order by MCC.CATEGORIA, MIC.ITEM_CHECKLIST ";

            using (var dsItensChecklist = Conexao.GetInstance().GetData(stringSql))
            {
              foreach (DataRow item in dsItensChecklist.Tables[0].Rows)
              {
                var itemOk = string.Empty;
                // TIPO 1 gives OK or NOK, and TIPO 3 gives SIM or NAO, both decided by ITEM_OK
                // "S". TIPO 2 maps S, N and A to OK, NOK and N/A. Any other TIPO, or another TIPO
                // 2 value, leaves an empty string.
                switch (item["TIPO"].ToString())
                {
                  case "1":
                    itemOk = item["ITEM_OK"].ToString() == "S" ? "OK" : "NOK";
                    break;
                  case "2":
                    switch (item["ITEM_OK"].ToString())
                    {
                      case "S":
                        itemOk = "OK";
                        break;
                      case "N":
                        itemOk = "NOK";
                        break;
                      case "A":
                        itemOk = "N/A";
                        break;
                    }
                    break;
                  case "3":
                    itemOk = item["ITEM_OK"].ToString() == "S" ? "SIM" : "NAO";
                    break;
                }

                // These flags only record whether an observation or a photo exists. The text and
                // image are not copied into the step.
                var obs = !string.IsNullOrEmpty(item["OBSERVACAO"].ToString());
                var foto = !string.IsNullOrEmpty(item["ID_ITEMCHECK"].ToString());

                etapaChecklist.Passos.Add(
                  new CheckListConsultorPassoModel(item["DESC_ITEM"].ToString(),
                                                   itemOk,
                                                   obs,
                                                   foto));
              }
            }

            checkList.Etapas.Add(etapaChecklist);

            model.Etapas.Add(checkList);
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
      return model;
    }
    #endregion

    #region [Dispose]
    /// <summary>
    /// Only suppresses finalization. Neither the DbContext nor gerRevendaModulo is released here.
    /// </summary>
    public void Dispose()
    {
      GC.SuppressFinalize(this);
    }
    #endregion
  }
}
