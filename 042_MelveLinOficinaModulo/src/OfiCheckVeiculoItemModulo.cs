/*
 * Reads and records vehicle checklists for a workshop contact, split by type 'R' for receipt and
 * 'E' for delivery. Each realization is stored as a header row in OFI_CHECK_VEICULO and item rows
 * in OFI_CHECK_VEICULO_ITEM that share its DTA_REALIZACAO timestamp. The read methods use that
 * timestamp: ObtemDataRealizacao finds the latest header, and MostraOfiChkVeiculo and
 * ObtemItemCheckListEntrega then load the items of that realization. When a contact has no saved
 * items, MostraOfiChkVeiculo builds a blank template from the default list set in OFI_PARAMETRO.
 * AtualizarOfiChkVeiculo validates a filled checklist and inserts it in one transaction. For
 * receipt items marked not OK, it also opens workshop solicitations and messages the seller.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Module built on BaseModulo's DbContext; every query here goes through that context, and
    /// methods take an optional transaction so callers can enlist them.
    /// </summary>
    public class OfiCheckVeiculoItemModulo : BaseModulo
    {
        /// <summary>
        /// Helper for workshop settings, used to decide whether parts price policy applies and to
        /// read a user's default policy.
        /// </summary>
        private readonly FuncoesGeraisOficinaModulo moduloFuncoesGeraisOficina;
        /// <summary>
        /// Used to look up the price policy for a contact's service type when saving a checklist.
        /// </summary>
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        /// <summary>
        /// Chains to the context constructor with null, so BaseModulo decides which context
        /// DbContext ends up holding before the helper modules are built from it.
        /// </summary>
        public OfiCheckVeiculoItemModulo(): this(null)
        {
        }

        /// <summary>
        /// Sentinel for "no realization date": ObtemDataRealizacao returns it when no header
        /// exists, and MostraOfiChkVeiculo drops the date filter when it sees it.
        /// </summary>
        private readonly DateTime DateNullDelphi = new DateTime(1899, 12, 30);
        /// <summary>
        /// The helper modules are created after the base constructor runs, so they share this
        /// module's DbContext rather than the raw argument.
        /// </summary>
        public OfiCheckVeiculoItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
        }

        /// <summary>
        /// Returns the items of the newest realization for one contact and type, each with its
        /// checklist description. The correlated subquery picks MAX(DTA_REALIZACAO) from the item
        /// table itself, not the header table. The join to VEI_CHECK_LIST is written as a WHERE
        /// condition, so items whose checklist code has no catalogue row are left out.
        /// </summary>
        public List<OfiChkVeiculoItemModel> ObterListaOfiChkVeiculoItem(int empresa,
                                                                        int revenda,
                                                                        long contato,
                                                                        char tipo,
                                                                        IDbTransaction transaction = null)
        {
            String Sql = @"select CVI.EMPRESA Empresa,
                                  CVI.REVENDA Revenda,
                                  CVI.CONTATO Contato,
                                  CVI.TIPO Tipo,
                                  CVI.DTA_REALIZACAO DtaRealizacao,
                                  CVI.ORDEM Ordem,
                                  CVI.CHECKLIST Checklist,
                                  CVI.SITUACAO Situacao,
                                  CVI.OBSERVACAO Observacao,
                                  VCL.DES_CHECKLIST DesChecklist
                             from OFI_CHECK_VEICULO_ITEM CVI,
                                  VEI_CHECK_LIST VCL
                            where CVI.EMPRESA = :empresa
                              and CVI.REVENDA = :revenda
                              and CVI.CONTATO = :contato
                              and CVI.TIPO = :tipo
                              and VCL.EMPRESA = CVI.EMPRESA
                              and VCL.REVENDA = CVI.REVENDA
                              and VCL.CHECKLIST = CVI.CHECKLIST
                              and CVI.DTA_REALIZACAO = (SELECT MAX(CVI2.DTA_REALIZACAO)
														FROM OFI_CHECK_VEICULO_ITEM CVI2
														WHERE CVI2.EMPRESA = CVI.EMPRESA
														AND CVI2.REVENDA = CVI.REVENDA
														AND CVI2.CONTATO = CVI.CONTATO
														AND CVI2.TIPO = CVI.TIPO
														)";
            
            // The anonymous object's property names bind to the :empresa, :revenda, :contato and
            // :tipo placeholders.
            var result = DbContext.ObterLista<OfiChkVeiculoItemModel>(Sql
                              , new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  tipo
                              }, transaction);

            return result;
        }
        /// <summary>
        /// Loads delivery ('E') items for one exact realization timestamp. The type is fixed in the
        /// SQL, and no description is joined, so DesChecklist is not filled. The contact is taken
        /// as int here, while the other overload takes long.
        /// </summary>
        public List<OfiChkVeiculoItemModel> ObterListaOfiChkVeiculoItem(int empresa,
                                                                        int revenda,
                                                                        int contato,
                                                                        DateTime dtaRealizacao,
                                                                        IDbTransaction transaction = null)
        {
            String Sql = @"select CVI.EMPRESA Empresa,
                                  CVI.REVENDA Revenda,
                                  CVI.CONTATO Contato,
                                  CVI.TIPO Tipo,
                                  CVI.DTA_REALIZACAO DtaRealizacao,
                                  CVI.ORDEM Ordem,
                                  CVI.CHECKLIST Checklist,
                                  CVI.SITUACAO Situacao,
                                  CVI.OBSERVACAO Observacao
                             from OFI_CHECK_VEICULO_ITEM CVI
                            where CVI.EMPRESA = :empresa
                              and CVI.REVENDA = :revenda
                              and CVI.CONTATO = :contato
                              and CVI.TIPO = 'E'
                              and CVI.DTA_REALIZACAO = :dtaRealizacao";            

            var result = DbContext.ObterLista<OfiChkVeiculoItemModel>(Sql
                              , new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  dtaRealizacao
                              }, transaction);

            return result;
        }
        /// <summary>
        /// Builds the checklist screen data for a contact and type. When items exist for the latest
        /// realization they are returned, newest order first, with Ok/Nok derived from SITUACAO.
        /// When none exist, the default list template is returned instead and HabilitaBotacao is
        /// set to true.
        /// </summary>
        public TelaCheklList MostraOfiChkVeiculo(int empresa,
                                                              int revenda,
                                                              long contato,
                                                              char tipo,                                                              
                                                              IDbTransaction transaction = null)
        {
            var banco = DbContext.IsOracle();
            TelaCheklList telaChecklist = new TelaCheklList();
            // Starts as false and becomes true only in the branch that returns the template
            // because no saved items were found.
            telaChecklist.HabilitaBotacao = false;


            var sql = "";
            // Returns the latest header date, or the sentinel when the contact has no header of
            // this type.
            DateTime DataRealizacao = ObtemDataRealizacao(empresa, revenda, contato, tipo, transaction);


            // Maps the stored situation to the screen's two flags: 'F' gives Ok='S' and Nok='N',
            // 'P' gives Ok='N' and Nok='S', and any other value gives 'N' in both.
            sql = @"SELECT 
                      CASE WHEN CVI.SITUACAO = 'F'
                          THEN 'S'
                          ELSE 'N'
                      END Ok,
                      CASE WHEN CVI.SITUACAO = 'P'
                          THEN 'S'
                          ELSE 'N'
                      END Nok,                    
                      CVI.EMPRESA Empresa,
                      CVI.REVENDA Revenda,
                      CVI.CONTATO Contato,
                      CVI.TIPO Tipo,
                      CVI.DTA_REALIZACAO DtaRealizacao,
                      CVI.ORDEM Ordem,
                      CVI.CHECKLIST Checklist,
                      CVI.SITUACAO Situacao,
                      CVI.OBSERVACAO Observacao,
                      VCL.DES_CHECKLIST DesChecklist
                    FROM OFI_CHECK_VEICULO_ITEM CVI,
                         VEI_CHECK_LIST VCL
                    WHERE CVI.EMPRESA = :empresa
                      AND CVI.REVENDA = :revenda
                      AND CVI.CONTATO = :contato
                      AND CVI.TIPO = :tipo
                      AND VCL.EMPRESA = CVI.EMPRESA
                      AND VCL.REVENDA = CVI.REVENDA
                      AND VCL.CHECKLIST = CVI.CHECKLIST";
            // With the sentinel there is no realization date to match, so the query keeps items
            // from every realization of this contact and type.
            if(DataRealizacao != DateNullDelphi)
            {
                sql += " AND CVI.DTA_REALIZACAO = :dataRealizacao";
            }
            // Appended after the optional date filter so ORDER BY stays the last clause.
            sql += " ORDER BY CVI.ORDEM desc";
            var result = DbContext.ObterLista<MostraCheckListResponse>(sql
                              , new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  tipo,
                                  DataRealizacao
                              }, transaction);
            // An empty result means nothing is recorded for this contact and type, so the screen
            // falls back to the default checklist configured for the company and dealer.
            if (result.Count == 0)
            {
                telaChecklist.HabilitaBotacao = true;
                // Receipt reads the default receipt list; any other type, including 'E', reads the
                // default delivery list.
                if (tipo == 'R')
                {
                    sql = "SELECT LISTA_PADRAO_RECEBIMENTO FROM OFI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                }
                else
                {
                    sql = "SELECT LISTA_PADRAO_ENTREGA FROM OFI_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
                }
                // The parameter value is read as an int list identifier and used below to pick the
                // template items.
                int lista = DbContext.ObterScalar<int>(sql, new { empresa , revenda }, transaction);
                // Template rows echo the requested contact and type as literals, leave the date
                // NULL and fill the flags with blanks. For example, a list with orders 1 to 3
                // comes back as rows 3, 2, 1 with Ok=' ' and Nok=' '.
                sql = @"SELECT 
                      ' ' Ok,
                      ' ' Nok,                    
                      LVI.EMPRESA Empresa,
                      LVI.REVENDA Revenda,
                      :contato Contato,
                      :tipo Tipo,
                      NULL DtaRealizacao,
                      LVI.ORDEM Ordem,
                      VCL.CHECKLIST Checklist,
                      ' ' Situacao,
                      ' ' Observacao,
                      VCL.DES_CHECKLIST DesChecklist
                    FROM VEI_LISTA_VERIFICACAO_ITEM LVI, 
                         VEI_CHECK_LIST VCL 
                    WHERE LVI.EMPRESA = :empresa 
                    AND LVI.REVENDA = :revenda
                    AND LVI.LISTA_VERIFICACAO = :lista
                    AND VCL.EMPRESA = LVI.EMPRESA 
                    AND VCL.REVENDA = LVI.REVENDA 
                    AND VCL.CHECKLIST = LVI.CHECKLIST 
                    ORDER BY LVI.ORDEM DESC ";
                result = DbContext.ObterLista<MostraCheckListResponse>(sql
                              , new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  tipo,
                                  lista
                              }, transaction);
                // Only template rows are post-processed. Saved rows from the first query keep the
                // flags computed in SQL.
                for (int i = 0; i < result.Count;i++)
                {
                    // Tipo comes from the bound :tipo, so every row of one call has the same type,
                    // and either all rows are enriched here or none are.
                    if(result[i].Tipo == 'E')
                    {
                        ItemCheckListEntregaOkNok itemOkNok = ObtemItemCheckListEntrega(empresa, revenda, contato, tipo, result[i].Checklist);
                        result[i].Ok = itemOkNok.Ok;
                        result[i].Nok = itemOkNok.Nok;
                    }
                }
            }
            // Whichever list was built, saved items or template, becomes the screen's checklist.
            telaChecklist.ListaCheckList = result;
            return telaChecklist;
        }
        /// <summary>
        /// Saves a new checklist realization from the request. First it validates the request
        /// fields and each item, throwing status 412 on failure. It then reads the service type and
        /// price policy, and inside one transaction inserts the header and the items. Receipt items
        /// marked not OK also create solicitations and a message to the seller.
        /// </summary>
        public void AtualizarOfiChkVeiculo(AtualizaListaCheckListRequest request)
        {
            var banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            // A single timestamp literal, formatted for the active database, is computed once and
            // written into both the header and every item. This is what links them when the read
            // methods match items to MAX(DTA_REALIZACAO).
            var dataHoraAtual = CNPUtils.DataHoraPSql(DateTime.Now, banco);
            var ofiSolicitacao = new OfiSolicitacaoModulo(DbContext);
            bool QtdOkNok = false;
            var mensagem = "";
            int empresa = request.Empresa;
            var revenda = request.Revenda;
            var contato = request.Contato;
            // Uppercasing lets 'r' or 'e' pass validation and be stored as 'R' or 'E'.
            var tipo = char.ToUpper(request.Tipo);            

            if (request.Empresa == 0)
            {
                mensagem = mensagem + "\r\n - Informe código da empresa.";
            }

            if (request.Revenda == 0)
            {
                mensagem = mensagem + "\r\n - Informe código da revenda.";
            }
            if (tipo != 'R' && tipo != 'E')
            {
                mensagem = mensagem + "\r\n - Tipo de check list invaládo, informe R - Recebimento ou E - Entrega.";
            }


            // All field errors are collected before one exception is thrown, so the caller sees
            // every missing field together, each on its own line.
            if (!string.IsNullOrEmpty(mensagem))
            {
                mensagem = "Preencha os campos abaixo para realizar a atualização: " + mensagem;
                throw new BeltaroException(mensagem, (StackTrace)null, 412);
            }

            // Vai verificar se existe item de check list com OK e NOK vazio
            foreach (ItemCheckListAtualizar item in request.ListaCheckListRequest)
            {
                // An item is rejected unless Ok and Nok are each 'S' or 'N' and exactly one is
                // 'S'. For items with non-zero Ordem and CheckList, Nok='S' also needs an
                // observation and Nok='N' must have none. Example: Ok='N', Nok='S' with an empty
                // observation is rejected, while the same item with an observation passes.
                if (
                    (item.Ok != 'S'
                   && item.Ok != 'N') ||
                   (item.Nok != 'S'
                   && item.Nok != 'N') ||
                   (item.Ok == 'S'
                   && item.Nok == 'S') ||
                   (item.Ok == 'N'
                   && item.Nok == 'N') ||
                   (
                   item.Ordem != 0
                   && item.CheckList != 0
                        && ((item.Nok == 'S' && string.IsNullOrEmpty(item.Observacao)) ||
                        (item.Nok == 'N' && !string.IsNullOrEmpty(item.Observacao))))
                    )
                {
                    QtdOkNok = true;
                }
            }

            // One bad item fails the whole request before anything is written.
            if (QtdOkNok)
            {
                mensagem = "Preencha os campos abaixo para realizar a atualização: Informar a situação de todos os itens antes de executar uma opção.";
                throw new BeltaroException(mensagem, (StackTrace)null, 412);
            }

            // Picks one solicitation of the contact to supply the service type for new
            // solicitations, using TOP 1 on SQL Server and ROWNUM = 1 on Oracle. COALESCE turns
            // missing types into empty strings.
            var sql = $@"SELECT {(banco == "ORACLE" ? "" : "top 1")} 
                        COALESCE(OFS.TIPO_SERVICO, '') TipoServico, 
                        COALESCE(OFS.TIPO_SERVICO_OS, '') TipoServicoOs
                        FROM OFI_SOLICITACAO OFS
                        WHERE	OFS.EMPRESA = :empresa
	                    AND OFS.REVENDA = :revenda
	                    AND OFS.CONTATO = :contato 
                        {(banco == "ORACLE" ? "AND ROWNUM = 1" : "")}
                        ORDER BY OFS.TIPO_SERVICO_OS";
            var listaOS = DbContext.ObterLista<ItemTipoServicoSolicitacao>(sql, new { empresa, revenda, contato });
            string TipoServico;
            char? TipoServicoOs;
            // With no solicitation, the service type is empty and the OS service type null.
            // TipoServicoOs.ToString() below then yields an empty string instead of throwing.
            if (listaOS.Count > 0)
            {
                TipoServico = listaOS[0].TipoServico;
                TipoServicoOs = listaOS[0].TipoServicoOs;
            }
            else
            {
                TipoServico = "";
                TipoServicoOs = null;
            }


            // Stays 0 when the company and dealer do not use parts price policy.
            var politicaPrecoPecas = 0;

            // The policy comes first from the contact's service type; an empty answer falls back
            // to the requesting user's default policy.
            if (moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(request.Empresa, request.Revenda))
            {
                var politicaPreco = ofiSolicitacaoModulo.ObterPoliticaPrecoPorTipo(empresa, revenda, contato, TipoServicoOs.ToString());
                if (politicaPreco != "")
                {
                    politicaPrecoPecas = politicaPreco.ToInt();
                }
                else
                {
                    politicaPrecoPecas = moduloFuncoesGeraisOficina.ObterPoliticaPrecoPecaPorUsuario(request.Usuario).ToInt();
                }
                
            }




            DbTransaction transacao = null;
            // Everything from here to the commit runs in this transaction, so the header, items,
            // solicitations and message are saved together or rolled back together.
            transacao = DbContext.BeginTrasaction();
            try
            {
                // Built with the same transaction so the seller message is committed or rolled
                // back with the checklist.
                GerMensagemModulo modulo = new GerMensagemModulo(DbContext, transacao);
                // The header row must be written first; its DTA_REALIZACAO is what
                // ObtemDataRealizacao later finds as the latest realization.
                sql = $" insert into OFI_CHECK_VEICULO (EMPRESA, " +
                      $"                                REVENDA, " +
                      $"                                CONTATO," +
                      $"                                TIPO," +
                      $"                                DTA_REALIZACAO," +
                      $"                                USU_RESPONSAVEL)" +
                      $"                        values (:Empresa, " +
                      $"                                :Revenda, " +
                      $"                                :Contato, " +
                      $"                                :Tipo, " +
                      $"                                {dataHoraAtual}," +
                      $"                                :Usuario) ";

                // The anonymous object's properties bind to :Empresa, :Revenda, :Contato, :Tipo
                // and :Usuario.
                DbContext.Execute(sql, new { empresa, revenda,  contato,  tipo, request.Usuario }, transacao);
                bool registrarSolicitacao = false;
                foreach (ItemCheckListAtualizar item in request.ListaCheckListRequest)
                {                    
                    // Converts the screen flag to the stored situation: Ok='S' is stored as 'F'
                    // and anything else as 'P'. This overwrites Ok on the request's own item
                    // objects.
                    item.Ok = item.Ok == 'S' ? 'F' : 'P';
                    sql = $" insert into OFI_CHECK_VEICULO_ITEM " +
                          $" ( EMPRESA,\n" +
                          $"   REVENDA,\n" +
                          $"   CONTATO,\n" +
                          $"   TIPO,\n" +
                          $"   DTA_REALIZACAO,\n" +
                          $"   ORDEM,\n" +
                          $"   CHECKLIST,\n" +
                          $"   SITUACAO,\n" +
                          $"   OBSERVACAO)\n" +
                          $" values  \n" +
                          $" ( :Empresa,\n" +
                          $"   :Revenda,\n" +
                          $"   :Contato,\n" +
                          $"   :Tipo,\n" +
                          $"   {dataHoraAtual},\n" +
                          $"   {item.Ordem},\n" +
                          $"   {item.CheckList},\n" +
                          $"   '{item.Ok}', ";
                    // An empty observation is written as SQL NULL; otherwise it is sent as the
                    // :Observacao parameter.
                    if (string.IsNullOrEmpty(item.Observacao))
                    {
                        sql = sql + " null ";
                    }
                    else
                    {
                        sql = sql + " :Observacao ";
                    }

                    sql = sql + " ) ";

                    DbContext.Execute(sql, new { empresa, revenda, contato, tipo, item.Observacao }, transacao);
                    // Only receipt checklists open solicitations. Each receipt item with Nok='S'
                    // becomes one solicitation described by its checklist text.
                    if (item.Nok == 'S' && tipo == 'R')
                    {
                        registrarSolicitacao = true;
                        sql = $"SELECT VCL.DES_CHECKLIST FROM VEI_CHECK_LIST VCL\n" +
                            $"                                  WHERE VCL.EMPRESA = :empresa\n" +
                            $"                                    AND VCL.REVENDA = :revenda\n" +
                            $"                                    AND VCL.CHECKLIST = {item.CheckList}";
                        var DesChecklist = DbContext.ObterScalar<string>(sql, new { empresa, revenda },transacao);

                        // A new solicitation number is reserved per item inside the transaction,
                        // so a rollback also discards the numbers used here.
                        var nroSolicitacao = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(request.Empresa, request.Revenda, "OFI_SOLICITACAO", request.Contato.ToString(), 1, "", 0, transacao);
                        // The solicitation carries the checklist description as its text, the item
                        // observation as its diagnosis, the service types read earlier and the
                        // price policy resolved before the transaction, and it is flagged as
                        // coming from a checklist item.
                        ofiSolicitacao.CriaRegistroOfiSolicitacaoLimpo(new DTO.Models.Oficina.OfiSolicitacaoModel {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            DesSolicitacao = DesChecklist,
                            Situacao = 6,
                            TipoServicoOs= TipoServicoOs,
                            TipoServico = TipoServico,
                            BrirazoPeca = 1,
                            ProximoServico = 1,
                            InformadaAtendimento = 'N',
                            DesDiagnostico = item.Observacao,
                            PoliticaPrecoPeca = politicaPrecoPecas,
                            ItemChecklist = 'S',
                            DtaInclusao = DateTime.Now
                        }, transacao);
                    }                    
                }

                // The seller is notified once per save, however many solicitations were opened.
                if (registrarSolicitacao)
                {
                    // Finds the seller user, vehicle plate, OS number and customer name for the
                    // contact. The LEFT JOIN to the service order lets the lookup succeed before
                    // an OS exists, leaving NroOs empty.
                    sql = $"SELECT  \n" +
                        $"                                FVE.USUARIO Usuario, \n" +
                        $"                                OAT.PLACA Placa, \n" +
                        $"                                OOS.NRO_OS NroOs, \n" +
                        $"                                FCL.NOME Nome\n" +
                        $"                                FROM OFI_ATENDIMENTO OAT\n" +
                        $"                                     LEFT JOIN OFI_ORDEM_SERVICO OOS ON\n" +
                        $"                                        (OAT.EMPRESA = OOS.EMPRESA AND \n" +
                        $"                                         OAT.REVENDA = OOS.REVENDA AND \n" +
                        $"                                         OOS.CONTATO = OAT.CONTATO)\n" +
                        $"                                     INNER JOIN CAC_CONTATO CCO on\n" +
                        $"                                        (OAT.EMPRESA = CCO.EMPRESA AND \n" +
                        $"                                         OAT.REVENDA = CCO.REVENDA AND \n" +
                        $"                                         OAT.CONTATO = CCO.CONTATO)\n" +
                        $"                                     INNER JOIN FAT_CLIENTE FCL ON \n" +
                        $"                                        (CCO.CLIENTE = FCL.CLIENTE)\n" +
                        $"                                     INNER JOIN FAT_VENDEDOR FVE ON\n" +
                        $"                                        (FVE.EMPRESA  = OAT.EMPRESA AND \n" +
                        $"                                         FVE.REVENDA  = OAT.REVENDA AND \n" +
                        $"                                         FVE.VENDEDOR = OAT.VENDEDOR)\n" +
                        $"                                WHERE OAT.EMPRESA = :empresa\n" +
                        $"                                AND OAT.REVENDA = :revenda\n" +
                        $"                                AND OAT.CONTATO = :contato";

                    var ObterPlacaPorAtendimentoOSVendedor = DbContext.Obter<ItemEnviaMensagem>(sql, new { empresa, revenda, contato }, transacao);

                    // When the contact has no matching attendance, seller or customer, no message
                    // is sent and the save still commits.
                    if (ObterPlacaPorAtendimentoOSVendedor != null)
                    {

                        string msg = "Foram verificado(s) serviço(s) a realizar no veículo " + ObterPlacaPorAtendimentoOSVendedor.Placa +
                            " do cliente " + ObterPlacaPorAtendimentoOSVendedor.Nome + " O.S. " + ObterPlacaPorAtendimentoOSVendedor.NroOs;

                        // Posts an internal message from the requesting user to the seller, with
                        // situation 'N', naming the plate, customer and OS.
                        modulo.PostGerMensagem(new GerMensagemModel()
                        {
                            DtaMensagem = DateTime.Now,
                            UsuarioOrigem = request.Usuario,
                            UsuarioDestino = ObterPlacaPorAtendimentoOSVendedor.Usuario,
                            Assunto = "CHECK LIST DE RECEBIMENTO",
                            Mensagem = msg,
                            Situacao = 'N'
                        });

                    }
                }
                
                // Reached only when every insert and the message succeeded.
                DbContext.CommitTransaction(transacao);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transacao);
                // A BeltaroException is rethrown unchanged and keeps its own status. Any other
                // exception is wrapped with status 500 and its full text.
                throw e is BeltaroException ? e : new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Returns the newest header timestamp for a contact and type, falling back to the sentinel
        /// date. COALESCE handles the case where no header exists, and the null checks below cover
        /// a missing row or a null value.
        /// </summary>
        public DateTime ObtemDataRealizacao(int empresa,
                                      int revenda,
                                      long contato,
                                      char tipo,
                                      IDbTransaction transaction = null)
        {
            DateTime DataRealizacao = DateNullDelphi;
            // Reads from the header table, so items saved without a header through Insere do not
            // affect this date.
            var Sql = @"SELECT COALESCE(MAX(DTA_REALIZACAO), :DateNullDelphi) DataRealizacao from OFI_CHECK_VEICULO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND TIPO = :tipo";
            var result = DbContext.Obter<ItemOfiCheckVeiculo>(Sql
                , new
                {
                    empresa,
                    revenda,
                    contato,
                    tipo,
                    DateNullDelphi
                }
                , transaction);
            // Both a null row and a null column fall back to the sentinel, so callers only need to
            // compare against DateNullDelphi.
            if (result != null)
            {
                DataRealizacao = result.DataRealizacao ?? DateNullDelphi;
            }
            return DataRealizacao;
        }
        /// <summary>
        /// Returns the Ok/Nok flags an item had in the latest delivery realization of the contact.
        /// The realization date is taken from the newest 'E' header, whatever tipo is passed, and
        /// the items themselves are still filtered by tipo. The query runs without a transaction.
        /// </summary>
        public ItemCheckListEntregaOkNok ObtemItemCheckListEntrega(int empresa,
                                                                    int revenda,
                                                                    long contato,
                                                                    char tipo,
                                                                    int checkList)
        {
            ItemCheckListEntregaOkNok itemCheckList = new ItemCheckListEntregaOkNok();
            // The subquery's TIPO is fixed to 'E', so with tipo 'R' the items must share a
            // timestamp with a delivery header to be found.
            var Sql = @"SELECT CVI.SITUACAO Situacao 
                                  from OFI_CHECK_VEICULO_ITEM CVI
                                 WHERE CVI.EMPRESA = :empresa 
                                   AND CVI.REVENDA = :revenda 
                                   AND CVI.CONTATO = :contato 
                                   AND CVI.TIPO = :tipo
                                   AND CVI.DTA_REALIZACAO = (SELECT MAX(OCV.DTA_REALIZACAO)
                                                           FROM OFI_CHECK_VEICULO OCV
                                                          WHERE OCV.EMPRESA = CVI.EMPRESA
                                                            AND OCV.REVENDA = CVI.REVENDA
                                                            AND OCV.CONTATO = CVI.CONTATO
                                                            AND OCV.TIPO    = 'E') 
                                   AND CHECKLIST = :checkList";

            List<ItemCheckListEntregaSituacao> checkListEntregaSituacao = new List<ItemCheckListEntregaSituacao>();
            checkListEntregaSituacao = DbContext.ObterLista<ItemCheckListEntregaSituacao>(Sql, new
            {
                empresa,
                revenda,
                contato,
                tipo,
                checkList
            });
            
            // Only the first matching row is used; its situation decides both flags.
            if(checkListEntregaSituacao.Count > 0)
            {
                // 'P' means not OK. Any other stored situation, such as 'F', is shown as OK.
                if(checkListEntregaSituacao[0].Situacao == 'P')
                {
                    itemCheckList.Ok = 'N';
                    itemCheckList.Nok = 'S';
                }
                else
                {
                    itemCheckList.Ok = 'S';
                    itemCheckList.Nok = 'N';
                }
            }                        
            else
            {
                // Blanks mean the item had no situation in the last delivery, matching the
                // template's empty flags.
                itemCheckList.Ok = ' ';
                itemCheckList.Nok = ' ';
            }
            return itemCheckList;
        }
        /// <summary>
        /// Lists the delivery items of one realization with their description, a 'Feito' or
        /// 'Pendente' label and the responsible user's name. Parameters bind by the request's
        /// property names: Empresa, Revenda, Contato, UsuarioResponsavel and DataRealizacao.
        /// </summary>
        public List<ItenCheckList> ObterLista(ObterOrdemServicoRequest parametros, IDbTransaction transaction = null)
        {
            // GER_USUARIO is joined without a link condition and filtered to a single user, so
            // every row shows the same responsible name. When that user does not exist, the query
            // returns no rows.
            var sql = @"    Select  OCVI.CHECKLIST CheckList, 
                                        OCVI.ORDEM Ordem,
                                        VCL.DES_CHECKLIST DescricaoCheckList,
                                        OCVI.SITUACAO IsCheck,
                                        Case 
                                            When OCVI.SITUACAO = 'F' Then 'Feito'
                                            When OCVI.SITUACAO = 'P' Then 'Pendente'
                                            Else 'Pendente'
                                        End IsCheckDescricao,
                                        OCVI.OBSERVACAO Observacao,
                                        GU.NOME NomeResponsavel
                                From OFI_CHECK_VEICULO_ITEM OCVI
                                    Inner Join VEI_CHECK_LIST VCL On
                                        (VCL.EMPRESA = OCVI.EMPRESA
                                          and VCL.REVENDA = OCVI.REVENDA
                                          and VCL.CHECKLIST = OCVI.CHECKLIST),
                                    GER_USUARIO GU
                                Where OCVI.EMPRESA = :Empresa 
                                  and OCVI.REVENDA = :Revenda
                                  and OCVI.TIPO    = 'E'
                                  and OCVI.CONTATO = :Contato
                                  and GU.USUARIO  = :UsuarioResponsavel
                                  and OCVI.DTA_REALIZACAO =  :DataRealizacao";

            return DbContext.ObterLista<ItenCheckList>(sql, parametros, transaction);
        }
        /// <summary>
        /// Inserts one item row exactly as given; the caller must supply every column, including
        /// DtaRealizacao. No header row is written.
        /// </summary>
        public void Insere(OfiChkVeiculoItemModel registro, IDbTransaction transaction = null)
        {
            var sql = @"Insert into OFI_CHECK_VEICULO_ITEM 
                                (EMPRESA,
                                REVENDA,
                                CONTATO,
                                TIPO,
                                DTA_REALIZACAO,
                                ORDEM,
                                CHECKLIST,
                                SITUACAO,
                                OBSERVACAO)
                            Values 
                                (:Empresa,
                                :Revenda,
                                :Contato,
                                :Tipo,
                                :DtaRealizacao,
                                :Ordem,
                                :Checklist,
                                :Situacao,
                                :Observacao)";
            // The model's properties bind by name to the placeholders, so its property names must
            // match them.
            DbContext.Execute(sql, registro, transaction);
        }
    }
}
