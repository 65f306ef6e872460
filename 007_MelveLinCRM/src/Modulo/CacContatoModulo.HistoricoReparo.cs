/*
 * Serves the client history screen and the pending-repair alert contacts, all over the CAC_CONTATO
 * table and the tables joined to it. The history queries first check a per-user function
 * permission through FuncoesGerais and throw a 412 error when it is denied. They then add a
 * company/dealer filter to the SQL, built either from the EmpresaRevenda list or from the single
 * :Empresa/:Revenda pair, and run it through DbContext. The pending-repair path starts in
 * NovoContatoReparoPend. It reads the source contact's data, skips work when a matching alert
 * already exists, and inserts the new contact. It then links the new contact back to its source
 * and, if asked, records the excluded parts and services as a first providence, all on the
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.Text;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Classe responsável pelos módulos de cac contato
    /// </summary>
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Mostar reclamacoes e contatos pelo Id do Cliente.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<ReturnMostraReclamacoes> MostraReclamacoes(ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            // Function 167 guards the post-sale complaints tab; the check runs before the mostra
            // flag is read, so a caller without permission gets the exception even when mostra is
            // false.
            var permissao = (new FuncoesGerais()).PermissaoFuncao(model.Usuario, 167);
            if (!permissao)
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "167"), null, 412, "", null);

            // The request is turned into a dynamic parameter bag, so named parameters such as
            // :Cliente, :Empresa and :Revenda are read from the request's own properties.
            dynamic parametros = model.GetExpandibleObject();
            if (mostra)
            {
                // The first half of the UNION takes providences flagged as complaints (RECLAMACAO
                // = 'S') on contacts that belong to the client.
                string SQL = @"Select PR.EMPRESA as Empresa, 
                                   PR.REVENDA as Revenda, 
                                   PR.CONTATO as Contato, 
                                   PR.DTA_PROVIDENCIA as DtaProvidencia, 
                                   PR.DES_PROVIDENCIA as DesProvidencia, 
                                   PR.RECLAMACAO as Reclamacao
                       from CAC_PROVIDENCIA PR, CAC_CONTATO CO
                      where PR.RECLAMACAO = 'S' 
                        and CO.EMPRESA = PR.EMPRESA
                        and CO.REVENDA = PR.REVENDA
                        and CO.CONTATO = PR.CONTATO
                        and CO.CLIENTE = :Cliente ";
                // With an EmpresaRevenda list, the helper builds the filter text over the given
                // columns and returns a parameter object, which replaces parametros so the new
                // values travel with the query; without a list, the single Empresa/Revenda pair
                // from the request is used.
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    var parameterEmpresaRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "PR.EMPRESA", "PR.REVENDA", parametros);
                    SQL += $" and ({parameterEmpresaRev.Command}) ";
                    parametros = parameterEmpresaRev.Parameter;
                }
                else
                {
                    SQL += @"  and PR.EMPRESA  = :Empresa
                               and PR.REVENDA  = :Revenda ";
                }

                // The second half takes the client's contacts whose type description starts with
                // RECLAMA and marks them with 'X' in the Reclamacao column; its columns map by
                // position onto the first half's names, so DTA_CONTATO comes back as
                // DtaProvidencia.
                SQL += @"UNION 
                     Select CO.EMPRESA as Empresa, 
                            CO.REVENDA as Revenda, 
                            CO.CONTATO as Contato, 
                            CO.DTA_CONTATO as DtaContato, 
                            CO.DES_CONTATO as DesProvidencia, 
                            'X' Reclamacao
                       from CAC_CONTATO CO, CAC_TIPO_CONTATO TC
                        Where CO.CLIENTE = :Cliente
                        and TC.EMPRESA = CO.EMPRESA
                        and TC.TIPO_CONTATO = CO.TIPO_CONTATO
                        and TC.DES_TIPO_CONTATO like 'RECLAMA%' ";
                // This filter receives the parameter object built for the first half, so both
                // halves are bound from the same set; under UNION, identical rows from the two
                // halves appear once.
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    var parameterEmpresaRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "CO.EMPRESA", "CO.REVENDA", parametros);
                    SQL += $" and ({parameterEmpresaRev.Command}) ";
                    parametros = parameterEmpresaRev.Parameter;
                }
                else
                {
                    SQL += @"  and CO.EMPRESA  = :Empresa
                               and CO.REVENDA  = :Revenda ";
                }

                // Ordering by position 1 and 2 sorts the combined rows by Empresa and then
                // Revenda.
                SQL += " ORDER BY 1 , 2 ";

                return this.DbContext.ObterLista<ReturnMostraReclamacoes>(SQL, parametros);
            }
            else
            {
                // A false mostra still passes the permission check and then yields null instead of
                // an empty list, so callers must handle null.
                return null;
            }
        }

        /// <summary>
        /// Faz pesquisa do valor total dos serviços de um cliente
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnMostraServicosDoVeiculo MostraServicosDoVeiculo(ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            // Function 165 guards the vehicle services tab; as in MostraReclamacoes, the check
            // runs even when mostra is false.
            var permissao = (new FuncoesGerais()).PermissaoFuncao(model.Usuario, 165);
            if (!permissao)
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "165"), null, 412, "", null);

            dynamic parametros = model.GetExpandibleObject();
            if (mostra)
            {
                var result = new ReturnMostraServicosDoVeiculo();
                string SQL = "";
                // The total query depends on the database: the Oracle version joins the service
                // lines straight to the workshop movement by note keys, and the other version goes
                // through FAT_MOVIMENTO_CAPA; the company/dealer filter follows the table each
                // version joins.
                if (this.DbContext.IsOracle())
                {
                    SQL = @"Select sum(MS.VAL_NOTA_TOTAL) TOTAL
                         from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_MOVIMENTO FM,
                              FAT_MOVIMENTO_SERVICO MS
                        where FP.CLIENTE = :Cliente
                          and FM.CHASSI  = FP.CHASSI
                          and MS.EMPRESA = FM.EMPRESA
                          and MS.REVENDA = FM.REVENDA
                          and MS.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                          and MS.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                          and MS.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                          and MS.CONTADOR = FM.CONTADOR";
                    if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                    {
                        // The filter here is written against the service-line columns because the
                        // Oracle total query has no MC alias.
                        var parameterEmpresaRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "MS.empresa", "MS.revenda", parametros);
                        SQL += $" and ({parameterEmpresaRev.Command}) ";
                        parametros = parameterEmpresaRev.Parameter;
                    }
                    else
                    {
                        SQL += @"  and MS.EMPRESA  = :Empresa
                                   and MS.REVENDA  = :Revenda ";
                    }
                }
                else
                {
                    SQL = @"Select sum(MS.VAL_NOTA_TOTAL) TOTAL
                         from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_MOVIMENTO FM,
                              FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_SERVICO MS
                        where FP.CLIENTE = :Cliente
                          and FM.CHASSI  = FP.CHASSI
                          and MC.EMPRESA = FM.EMPRESA
                          and MC.REVENDA = FM.REVENDA
                          and MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                          and MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                          and MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                          and MC.CONTADOR = FM.CONTADOR
                          and MS.EMPRESA = MC.EMPRESA
                          and MS.REVENDA = MC.REVENDA
                          and MS.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                          and MS.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                          and MS.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                          and MS.CONTADOR = MC.CONTADOR";
                    if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                    {
                        // In the non-Oracle version the filter is written against the invoice
                        // header (MC) columns.
                        var parameterEmpresaRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "mc.empresa", "mc.revenda", parametros);
                        SQL += $" and ({parameterEmpresaRev.Command}) ";
                        parametros = parameterEmpresaRev.Parameter;
                    }
                    else
                    {
                        SQL += @"  and MC.EMPRESA  = :Empresa
                                   and MC.REVENDA  = :Revenda ";
                    }
                }
                // SUM over no matching rows gives SQL NULL, so TotalServicos keeps its default
                // value when the client has no services.
                double? totalServicos = this.DbContext.ObterScalar<double?>(SQL, parametros);
                if (totalServicos.HasValue)
                {
                    result.TotalServicos = totalServicos.Value;
                }

                // The detail list uses the same joins through FAT_MOVIMENTO_CAPA for every
                // database, returning one row per service line with the vehicle chassis and the
                // work order number.
                SQL = @"Select FP.CHASSI as Chassi, 
                                   MC.DTA_ENTRADA_SAIDA as DtaEntradaSaida, 
                                   MS.DESCRICAO as Descricao,
                                   MS.VAL_NOTA_TOTAL as ValNotaFiscal, 
                                   MC.EMPRESA as Empresa,  
                                   MC.REVENDA as Revenda,
                                   FM.NRO_OS as NroOS
                       from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_MOVIMENTO FM, 
                            FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_SERVICO MS
                      where FP.CLIENTE = :Cliente
                        and FM.CHASSI  = FP.CHASSI
                        and MC.EMPRESA = FM.EMPRESA
                        and MC.REVENDA = FM.REVENDA
                        and MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                        and MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                        and MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                        and MC.CONTADOR = FM.CONTADOR
                        and MS.EMPRESA = MC.EMPRESA
                        and MS.REVENDA = MC.REVENDA
                        and MS.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                        and MS.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                        and MS.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                        and MS.CONTADOR = MC.CONTADOR";
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    // parametros at this point is whatever the total query's filter left behind,
                    // so the helper receives the parameter object built so far rather than a fresh
                    // one from the request.
                    var parameterEmpresaRev = FENLEMEXUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "mc.empresa", "mc.revenda", parametros);
                    SQL += $" and ({parameterEmpresaRev.Command}) ";
                    parametros = parameterEmpresaRev.Parameter;
                }
                else
                {
                    SQL += @"  and MC.EMPRESA  = :Empresa
                               and MC.REVENDA  = :Revenda ";
                }

                // Rows are grouped by company and dealer and, within each, ordered by entry/exit
                // date.
                SQL += " order by MC.EMPRESA ,  MC.REVENDA , MC.DTA_ENTRADA_SAIDA ";

                result.ServicosDoVeiculo = DbContext.ObterLista<ServicoVeiculo>(SQL, parametros);

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pesquisa se o usuario pode ver valores e reclamacoes na tela do Historico do Cliente.
        /// FUNCAO = 29 - Valor total dos serviços de um cliente
        /// FUNCAO = 159 - Aba de veículos na demanda dos contatos do cliente (Aba contatos)
        /// FUNCAO = 160 - Aba de demandas do cliente que não estão originadas em contatos (Aba contatos)
        /// FUNCAO = 161 - Botão visualizar demanda do cliente
        /// FUNCAO = 162 - Botão visualizar AS
        /// FUNCAO = 165 - Aba serviços do veículo
        /// FUNCAO = 166 - Aba unidades vendidas
        /// FUNCAO = 167 - Aba reclamações pós-venda
        /// FUNCAO = 168 - Aba Contratos
        /// FUNCAO = 235 - Tela de histórico do proprietário/cliente - aba de veículos
        /// FUNCAO = 71 - Exibe tela de histórico do veículo/chassi
        /// FUNCAO = 723 - Visitas Técnicas (aba do módulo CRM - Histórico do Cliente)
        /// </summary> 
        public object ObtemFuncoesHistoricoCliente(int usuario, int menu)
        {
            // Each screen feature is checked on its own with one PermissionFuncao call per
            // function code, twelve calls in all; the menu argument plays no part in the result.
            var funcoesGerais = new FuncoesGerais();

            var mostraValorTotalServico = funcoesGerais.PermissaoFuncao(usuario, 29);
            var mostraVeiculos = funcoesGerais.PermissaoFuncao(usuario, 159);
            var mostraDemandas = funcoesGerais.PermissaoFuncao(usuario, 160);
            var pesquisaAS = funcoesGerais.PermissaoFuncao(usuario, 161);
            var pesquisaOS = funcoesGerais.PermissaoFuncao(usuario, 162);
            var servicosVeiculo = funcoesGerais.PermissaoFuncao(usuario, 165);
            var unidadesVendidas = funcoesGerais.PermissaoFuncao(usuario, 166);
            var reclamacoesPosVenda = funcoesGerais.PermissaoFuncao(usuario, 167);
            var servicosRealizados = funcoesGerais.PermissaoFuncao(usuario, 168);
            var historicoVeiculoChassi = funcoesGerais.PermissaoFuncao(usuario, 235);
            var historicoVeiculo = funcoesGerais.PermissaoFuncao(usuario, 71);
            var visitasTecnicas = funcoesGerais.PermissaoFuncao(usuario, 723);

            // The anonymous object's property names are what the screen reads; 161 maps to
            // PesquisaContatoReferenteAS, 162 to PesquisaContatoReferenteOS, 235 to
            // HistoricoVeiculoChassi and 71 to HistoricoVeiculo.
            return new
            {
                MostraValorTotalServico = mostraValorTotalServico,
                MostraVeiculos = mostraVeiculos,
                MostraDemandas = mostraDemandas,
                PesquisaContatoReferenteAS = pesquisaAS,
                PesquisaContatoReferenteOS = pesquisaOS,
                ServicosVeiculo = servicosVeiculo,
                UnidadesVendidas = unidadesVendidas,
                ReclamacoesPosVenda = reclamacoesPosVenda,
                ServicosRealizados = servicosRealizados,
                HistoricoVeiculoChassi = historicoVeiculoChassi,
                HistoricoVeiculo = historicoVeiculo,
                VisitasTecnicas = visitasTecnicas
            };
        }

        /// <summary>
        /// Retorna cliente da CAC_CONTATO por parâmetro
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <param name="Contato">Código do contato</param>
        public int? ObterCliente(int Empresa, int Revenda, long Contato, DbTransaction dbTransaction = null)
        {
            // A contact is identified by the triple EMPRESA, REVENDA and CONTATO, and this lookup
            // returns only its CLIENTE column.
            string SQL = $@"SELECT CC.CLIENTE
                             FROM CAC_CONTATO CC
                            WHERE CC.EMPRESA = :Empresa
                              AND CC.REVENDA = :Revenda
                              AND CC.CONTATO = :Contato ";

            // Passing dbTransaction lets the read see rows written earlier in the same
            // transaction.
            return DbContext.ExecuteScalar<int?>(SQL, new { Empresa = Empresa, Revenda = Revenda, Contato = Contato }, dbTransaction);
        }

        /// <summary>
        /// Valida se é um contato originado de alerta ou monitoramento de campanha "Mostrar mensagem na Entrada de Revisões"
        /// </summary> 
        public bool GetContatoOriginadoAlertaOuCampanha(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // The check reads CONTATO_REPARO_PEND, which AtualizaContatoReparoPendente fills on
            // alert contacts.
            string SQL = @"SELECT CONTATO_REPARO_PEND 
                            FROM CAC_CONTATO 
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CONTATO = :Contato";

            // The result is true only when the scalar comes back non-null, so a contact whose
            // CONTATO_REPARO_PEND is NULL gives false.
            return DbContext.ObterScalar<int?>(SQL, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction) != null;
        }


        /// <summary>
        /// Obtém os dados do contato gerado de um reparo pendente
        /// A procedure utilizada para abertura do contato, faz uma consulta na OFI_SERVICO_SOLICITADO e seleciona as informações de forma forma e tipo
        /// Com isso nesse método estou apenas obtendo as informações que o mobile idunk utiliza para preencher a tela
        /// </summary> 
        private ParametroNovoContato ObterDadosContatoReparoPendente(CacContatoReparoPendenteParametros parametros, IDbTransaction transaction = null)
        {
            // The source contact is joined to OFI_SOLICITACAO by the same contact triple and
            // narrowed to one request by :NroSolicitacao; the request description becomes
            // DesContato, and each column alias matches a ParametroNovoContato property so the row
            // maps onto it.
            var SQL = @"Select OS.DES_SOLICITACAO DesContato,
                                            CC.DEPARTAMENTO Departamento, 
                                            CC.TIPO_CONTATO Tipo, 
                                            CC.SUB_TIPO_CONTATO SubTipo, 
                                            CC.USUARIO_ABRIU Encaminhado, 
                                            CC.CLIENTE Cliente, 
                                            CC.FORMA_CONTATO Forma, 
                                            CC.EMPRESA Empresa, 
                                            CC.REVENDA Revenda, 
                                            CC.CHASSI Chassi
                                     From CAC_CONTATO CC 
                                        inner join OFI_SOLICITACAO OS on 
                                            (OS.EMPRESA = CC.EMPRESA 
                                                and OS.REVENDA = CC.REVENDA 
                                                and OS.CONTATO = CC.CONTATO) 
                                     Where CC.EMPRESA = :Empresa
                                        and CC.REVENDA = :Revenda
                                        and CC.CONTATO = :Contato
                                        and OS.NRO_SOLICITACAO = :NroSolicitacao";

            return DbContext.Obter<ParametroNovoContato>(SQL, parametros, transaction);
        }

        /// <summary>
        /// Insere um contato caso seja um reparo pendente
        /// Insere um contato de alerta de REPARO_PENDENTE e retorna o número do contato gerado
        /// </summary> 
        public int? NovoContatoReparoPend(CacContatoReparoPendenteParametros pParametros, IDbTransaction transaction = null)
        {
            int? contato = null;
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
            // With no traffic origin configured for the company and dealer the guard below fails,
            // so no contact is created and null is returned.
            int? origemTrafego = ofiParametroModulo.ObterOrigemTrafego(pParametros.Empresa, pParametros.Revenda);

            ParametroNovoContato pNewContato = this.ObterDadosContatoReparoPendente(pParametros, transaction);

            // The providence module is built lazily on this instance's DbContext, so later calls
            // reuse it and the inserts share the same connection.
            if (cacProvidenciaModulo == null)
            {
                cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            }

            // Se tem origem de tráfego e tem dados do contato e se o contato não existe
            if (origemTrafego != null && pNewContato != null && !ExistRegistroContatoReparoPend(pParametros.Empresa, pParametros.Revenda, pParametros.Contato, pParametros.DataContato))
            {
                // inserir o contato
                pNewContato.Situacao = "A"; // Aberto 
                // The request text is wrapped in a fixed prefix and angle brackets, for example
                // TROCA DE OLEO becomes ALERTA DE REPARO PENDENTE: <TROCA DE OLEO>.
                pNewContato.DesContato = "ALERTA DE REPARO PENDENTE: <" + pNewContato.DesContato + ">";
                pNewContato.AtivoPassivo = "A";
                pNewContato.Origem = "O";// OFICINA
                // GetValueOrDefault receives an already computed argument, so the context user is
                // read and converted on every call, even when CodigoUsuario has a value.
                pNewContato.Usuario = pParametros.CodigoUsuario.GetValueOrDefault(Convert.ToInt32(ContextRequest.ContextUser()));
                pNewContato.OrigemTrafego = origemTrafego;
                // The new contact copies the department, type, subtype, forwarding user, client,
                // form, company and dealer of the source contact, and is opened on the caller's
                // transaction so it can be linked and given a providence before any commit.
                contato = NovoContato(pNewContato.Situacao, pNewContato.DesContato, pNewContato.AtivoPassivo, pNewContato.Origem, pNewContato.Departamento,
                                                         pNewContato.Tipo, pNewContato.SubTipo, pNewContato.Usuario, pNewContato.Encaminhado, pNewContato.Cliente,
                                                         pNewContato.Forma, pNewContato.OrigemTrafego, pNewContato.Empresa, pNewContato.Revenda, pNewContato.ContatoOrigem,
                                                         "0", "", "", 0, 0, false, false, null, null, (DbTransaction)transaction);

                // The new contact is stamped with the source contact's triple, the chassis and the
                // given DataContato. ExistRegistroContatoReparoPend matches on that triple and
                // date, which is what makes a second call for the same source and day skip
                // creation.
                this.AtualizaContatoReparoPendente(new CacContatoAtualizaReparoPendenteParametros()
                { // atualiza o contato com referência de qual contato foi originado
                    Empresa = pParametros.Empresa,
                    Revenda = pParametros.Revenda,
                    Contato = contato.Value,
                    EmpresaReparoPendente = pParametros.Empresa,
                    RevendaReparoPendente = pParametros.Revenda,
                    ContatoReparoPendente = pParametros.Contato,
                    DataContato = pParametros.DataContato,
                    Chassi = pNewContato.Chassi
                }, transaction);

                // Only the items recorded at the moment of exclusion for this request number are
                // read, on the same transaction.
                if (pParametros.GravaProvidenciaItensExcluidos) //verifica se quer gravar uma providencia com as peças e serviços excluídos para o contato
                {
                    // Obtém as peças selecionada apenas no ato da exclusão
                    List<OfiPecaSolicitadaExclDadosModel> PecasPendentes = new OfiPecaSolicitadaExclModulo(DbContext).ObterListaDados(pParametros.Empresa, pParametros.Revenda, pParametros.Contato, pParametros.NroSolicitacao, transaction);

                    // Obtém os serviços selecionada apenas no ato da exclusão
                    List<OfiServicoSolicitadoExclDadosModel> ServicosPendentes = new OfiServicoSolicitadoExclModulo(DbContext).ObterListaDados(pParametros.Empresa, pParametros.Revenda, pParametros.Contato, pParametros.NroSolicitacao, transaction);

                    StringBuilder descricao = new StringBuilder();

                    // A section header is written only when its list has items; a null list adds
                    // nothing because of the null-conditional calls.
                    if (PecasPendentes?.Count > 0)
                    {
                        descricao.Append("PEÇAS PENDENTES: \r\n");
                    }

                    // Each part becomes one line, for example code 123, description FILTRO,
                    // quantity 2 and unit value 10 give [123], a tab, FILTRO, two tabs, then |
                    // Quantidade: 2, a tab and | Valor: 10, ending in CRLF.
                    PecasPendentes?.ForEach(peca =>
                    {
                        descricao.Append('[');
                        descricao.Append(peca.ItemEstoquePub);
                        descricao.Append(']');
                        descricao.Append('\t');
                        descricao.Append(peca.DescricaoItem);
                        descricao.Append("\t\t");
                        descricao.Append("| Quantidade: ");
                        descricao.Append(peca.Quantidade);
                        descricao.Append("\t| Valor: ");
                        descricao.Append(peca.ValUnitario);
                        descricao.Append("\r\n");
                    });

                    if (ServicosPendentes?.Count > 0)
                    {
                        descricao.Append("SERVIÇOS PENDENTES: \r\n");
                    }

                    // Services follow the parts in the same line layout, using the labour code in
                    // the brackets.
                    ServicosPendentes?.ForEach(servico =>
                    {
                        descricao.Append('[');
                        descricao.Append(servico.MaoDeObra);
                        descricao.Append(']');
                        descricao.Append('\t');
                        descricao.Append(servico.Descricao);
                        descricao.Append("\t\t");
                        descricao.Append("| Quantidade: ");
                        descricao.Append(servico.Quantidade);
                        descricao.Append("\t| Valor: ");
                        descricao.Append(servico.ValUnitario);
                        descricao.Append("\r\n");
                    });

                    // An empty builder means both lists were empty or null, and then no providence
                    // is written.
                    if (descricao.Length > 0)
                    {
                        // The providence is numbered 1 because it is the first one on the newly
                        // created contact, and both its author and its forwarded user are the user
                        // who opened the alert.
                        CacProvidenciaColumnModel tCACPROVIDENCIA = new CacProvidenciaColumnModel
                        {
                            Empresa = pParametros.Empresa,
                            Revenda = pParametros.Revenda,
                            Contato = contato.Value,
                            Providencia = 1,
                            Usuario = pNewContato.Usuario,
                            UsuarioEncaminhado = pNewContato.Usuario,
                            FormaContato = pNewContato.Forma,
                            TipoProvidencia = 'C',
                            SubTipoProvidencia = 'N',
                            AtivoPassivo = 'A',
                            AgendaTipoProv = null,
                            DesProvidencia = descricao.ToString(),
                            DtaProvidencia = DateTime.Now,
                            Motivo = null,
                            Concessionaria = null,
                            PossibilidadeFechar = 0, //Não
                        };

                        cacProvidenciaModulo.IncluiCacProvidencia(tCACPROVIDENCIA, (DbTransaction)transaction);
                    }
                }
            }

            // The result is null whenever the guard above skipped creation, and otherwise the new
            // contact's number.
            return contato;
        }

        /// <summary>
        /// Atualiza o contato com relação ao reparo pendente do mesmo.
        /// </summary> 
        public void AtualizaContatoReparoPendente(CacContatoAtualizaReparoPendenteParametros pParametros, IDbTransaction transaction = null)
        {
            // Besides the link to the source contact, the update sets ALERTA_REPARO_PEND to 'S'
            // and overwrites CHASSI and DTA_CONTATO; every parameter name is bound from a property
            // of pParametros.
            string SQL = @"   Update  CAC_CONTATO Set
                                            EMPRESA_REPARO_PEND = :EmpresaReparoPendente,
                                            REVENDA_REPARO_PEND = :RevendaReparoPendente,
                                            CONTATO_REPARO_PEND = :ContatoReparoPendente,                                        
                                            ALERTA_REPARO_PEND = 'S',
                                            CHASSI = :Chassi,
                                            DTA_CONTATO = :DataContato
                                    Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato";

            DbContext.Execute(SQL, pParametros, transaction);
        }

        /// <summary>
        /// Atualiza o contato com relação ao reparo pendente do mesmo. 
        /// </summary> 
        public void AtualizaContatoReparoPendente(int empresa, int revenda, long contato, int? empresaReparoPendente, int? revendaReparoPendente, long? contatoReparoPendente, IDbTransaction transaction = null)
        {
            // This overload builds the SET list from its arguments: a null value, or one of zero
            // or less, leaves that column unchanged.
            string SQL = @"   Update  CAC_CONTATO Set ";
            string separador = "";

            // separador starts empty and becomes a comma once a column is added, so with contato
            // 10 and empresa 1 the text reads CONTATO_REPARO_PEND = :contatoReparoPendente ,
            // EMPRESA_REPARO_PEND = :empresaReparoPendente.
            if (contatoReparoPendente > 0)
            {
                SQL += " CONTATO_REPARO_PEND = :contatoReparoPendente ";
                separador = ",";
            }
            if (empresaReparoPendente > 0)
            {
                SQL += separador + " EMPRESA_REPARO_PEND = :empresaReparoPendente ";
                separador = ",";
            }
            if (revendaReparoPendente > 0)
            {
                SQL += separador + " REVENDA_REPARO_PEND = :revendaReparoPendente ";
            }

            SQL += @" Where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and CONTATO = :contato";

            // All six values are always passed, including those not named in the SQL text.
            DbContext.Execute(SQL, new { empresa, revenda, contato, empresaReparoPendente, revendaReparoPendente, contatoReparoPendente }, transaction);
        }

        /// <summary>
        /// Valida se existe registro de contato para o reparo pendente do mesmo. 
        /// </summary> 
        public bool ExistRegistroContatoReparoPend(int pEmpresa, int pRevenda, long pContato, DateTime pDtaContato, IDbTransaction transaction = null)
        {
            // A match must link to the given source contact, have a row in OFI_ATENDIMENTO for the
            // same contact, and fall within the day of pDtaContato.
            return ExisteRegistro($@"CAC_CONTATO CC 
                                            inner join OFI_ATENDIMENTO OA on 
                                                (CC.EMPRESA = OA.EMPRESA 
                                                    and CC.REVENDA = OA.REVENDA 
                                                    and CC.CONTATO = OA.CONTATO)",
                                           $@"CC.EMPRESA_REPARO_PEND = :Empresa
                                            and CC.REVENDA_REPARO_PEND = :Revenda
                                            and CC.CONTATO_REPARO_PEND = :Contato
                                            and CC.DTA_CONTATO BETWEEN {FENLEMEXUtils.DataHoraPSql(pDtaContato.PrimeiraHora(), DbContext.IsOracle())}
                                                and {FENLEMEXUtils.DataHoraPSql(((DateTime?)pDtaContato.UltimaHoraAjustada(59, 59)), DbContext.IsOracle())}",
                                            new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);

        }

        /// <summary>
        /// Obtém o tipo de transação para um contato específico.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        public static string ObterTipoTransacao(int empresa, int revenda, long contato)
        {
            // The method is static and reaches the database through Conexao.GetInstance() instead
            // of the instance DbContext; the three numbers are written into the SQL text rather
            // than bound as parameters.
            string sql = $"SELECT TIPO_TRANSACAO FROM CAC_CONTATO WHERE EMPRESA = {empresa} and REVENDA = {revenda} AND CONTATO = {contato}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public void AlterarTipoTransacao(int empresa, int revenda, long contato, string tipoTransacao)
        {
            string sql = "UPDATE CAC_CONTATO SET TIPO_TRANSACAO = :tipoTransacao WHERE EMPRESA = :empresa and REVENDA = :revenda AND CONTATO = :contato";

            // No transaction is passed, so this update does not join any transaction the caller
            // holds on other calls.
            DbContext.Execute(sql, new { empresa, revenda, contato, tipoTransacao });
        }
    }
}
