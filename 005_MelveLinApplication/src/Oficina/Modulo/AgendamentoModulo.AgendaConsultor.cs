/*
 * Builds and runs the consultant schedule query, manages one document folder on disk per contact,
 * confirms and cancels appointments inside database transactions, and prepares the first state of
 * the appointment screen. The schedule query is assembled as text in one of two SQL dialects,
 * chosen from DbContext, which comes from BaseModulo and is shared by the query, transaction and
 * module calls. The four document methods all get their folder from ObterPastaContato, which reads
 * a workshop parameter, so a missing parameter stops any of them with status 412. Confirmation and
 * cancellation begin a transaction, commit it at the end, and roll it back on any exception. Both
 * rethrow failures as BeltaroException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Compartilhado;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.VeiculoCompartilhado;

using MelveLin.ExceptionManager;

using MelveLin.Infra.Modulos;

using MelveLin.DTO.Models;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.DTO.Models.Fabrica.Ralretor;

using MelveLin.Geral;
using MelveLin.Seguranca;
using MelveLin.Gerencial;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Obtém a agenda por dia e consultor.
        /// </summary>
        /// <param name="request">Parâmetros da consulta.</param>
        /// <returns>Lista do agendamento por dia.</returns>
        public List<ObterAgendaConsultorResponse> ObterAgendaConsultor(ObterAgendaConsultorRequest request)
        {
            // Only two values are possible here. The value picks the dialect of each fragment
            // below and is also passed to CNPUtils.DataPSql to format the date literals.
            string banco = this.DbContext.IsOracle()
                ? "ORACLE"
                : "SQLSERVER";

            // select
            string sql = "";

            // The statement is built in pieces. Every fragment up to the large interpolated block
            // ends with a comma, and that block supplies the last columns and the FROM clause, so
            // fragments can only be reordered among themselves.
            sql += " select OAT.EMPRESA as codigoEmpresa, \n                                   OAT.REVENDA as codigoRevenda, \n                                   OAT.CONTATO as codigoContato, ";

            if (banco == "ORACLE")
            {
                // Builds a fixed-width key from the company (2 digits), branch (2) and scheduled
                // seller (7). For example, company 1, branch 3 and seller 45 give "01" + "03" +
                // "0000045" = "01030000045".
                sql += " lpad(OAT.EMPRESA,2,'0') || lpad(OAT.REVENDA,2,'0') || lpad(OAT.VENDEDOR_AGENDADO,7,'0') as empresaRevendaVendedor, ";
            }
            else
            {
                // SQL Server form of the same key. Prefixing zeros and keeping the rightmost
                // characters gives the same "01030000045" for company 1, branch 3 and seller 45.
                sql += @"  right('00' + cast(OAT.EMPRESA as varchar(2)),2) 
                         + right('00' + cast(OAT.REVENDA as varchar(2)),2) 
                         + right('0000000' + cast(OAT.VENDEDOR_AGENDADO as varchar(7)),7) as empresaRevendaVendedor, ";
            }

            if (banco == "ORACLE")
            {
                // Joins the distinct non-null ID_VWB_COR_SERVICO values from the contact's
                // requests, leaving out those with SITUACAO 8, into one comma-separated codigoVW.
                // The inner DISTINCT runs over the id together with the key columns, so each id
                // appears once per contact.
                sql += @" (select WM_CONCAT(ID_VWB_COR_SERVICO) 
                             from (select distinct ID_VWB_COR_SERVICO, EMPRESA, REVENDA, CONTATO 
                                     from OFI_SOLICITACAO 
                                    where SITUACAO <> 8 
                                      and ID_VWB_COR_SERVICO is not null
                                  ) SOL
                            where OAT.EMPRESA = SOL.EMPRESA 
                              and OAT.REVENDA = SOL.REVENDA 
                              and OAT.CONTATO = SOL.CONTATO) as codigoVW, ";
            }
            else
            {
                // FOR XML PATH('') joins the values as ",12,40", and Stuff removes the first
                // character, which gives "12,40". Requests with SITUACAO 8 or no id are left out,
                // as in the Oracle branch.
                sql += @" (select distinct Stuff((Select distinct ',' +cast(T2.ID_VWB_COR_SERVICO as varchar(10)) from OFI_SOLICITACAO as T2 
                            where OAT.EMPRESA = T2.EMPRESA 
                              and OAT.REVENDA = T2.REVENDA 
                              and OAT.CONTATO = T2.CONTATO 
                              and T2.SITUACAO <> 8 
                              and T2.ID_VWB_COR_SERVICO is not null 
                              for Xml Path(''), type).value('.', 'varchar(max)'), 1, 1, '')) as codigoVW, ";
            }

            // The returned Command text is embedded in the WHERE clause and its Parameter is
            // passed to ObterLista at the return. The two must stay paired, or the placeholders in
            // the text will have no values.
            MelveLin.Utils.Model.SqlEmpresaRevendaResult clausulaCommandEmpRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "OAT.EMPRESA", "OAT.REVENDA", request);
            // Lista de condição com diferença no resultado
            sql += $@"      OAT.DTA_AGENDAMENTO as dataAgendamento,
                            OAT.CONTATO_ANTERIOR as codigoContatoAnterior,
                            OAT.DTA_TERMINO as dataTermino,
                            OAT.DTA_INICIO_ATENDIMENTO as dataInicioAtendimento,
                            OAT.PLACA as placa,
                            OAT.CHASSI as chassi,
                            OAT.STATUS as statusAtendimento, 
                            OAT.CLIENTE_AGUARDA as clienteAguarda,
                            OAT.REVISAR_ENTREGA as revisarEntrega,
                            OAT.TIPO_AGENDAMENTO as tipoAgendamento,
                            CC.CONTATO_ORIGEM as codigoContatoOrigem,
                            CC.SITUACAO as situacao,
                            OAT.VENDEDOR_AGENDADO as codigoVendedorAgendado,
                            OAT.DTA_ENTRADA_VEICULO as dataEntradaVeiculo,
                            OAT.USU_ENTRADA_VEICULO as codigoUsuarioEntradaVeiculo,
                            OAT.LOCALIZACAO_VEICULO as localizacaoVeiculo,
                            coalesce(OAT.RETORNO,'N') as retorno,
                            OAT.DTA_CONFIRMACAO_AGENDAMENTO as dataConfirmacaoAgendamento,
                            COALESCE(OAT.AGENDAMENTO_ENTREGA, 'N') as agendamentoEntrega,
                            OAT.DTA_ENTREGA as dataEntrega,
                            OAT.DTA_PREVISTA as dataPrevista,
                            0 as codigoTipoAtendimento,
                            2 as opcao,
                            case coalesce(AGE_OUTLOOK_PERMITE_AGE_NC,'N')
                              when 'S'
                              then case OAT.STATUS 
                                     when 'NC'
                                     then 0
                                     else 2
                                   end
                              else 2
                            end as state,
                            coalesce((select max(OS.NRO_OS) from OFI_ORDEM_SERVICO OS where OS.EMPRESA = OAT.EMPRESA and OS.REVENDA = OAT.REVENDA and OS.CONTATO = OAT.CONTATO),0) as numeroOrdemServico,
                            coalesce((select max(OS.SITUACAO_OS) from OFI_ORDEM_SERVICO OS where OS.EMPRESA = OAT.EMPRESA and OS.REVENDA = OAT.REVENDA and OS.CONTATO = OAT.CONTATO),0) as situacaoOrdemServico,
                            OAT.SITUACAO_AGENDAMENTO as situacaoAgendamento,
                            OAT.MOTIVO_CANCELAMENTO_AGENDA as motivoCancelamentoAgenda,
                            (select CLI.NOME from FAT_CLIENTE CLI where CLI.CLIENTE = CC.CLIENTE) as nomeCliente,
                            (case when (select count(ORC.NRO_ORCAMENTO) 
                                          from OFI_ORCAMENTO ORC 
                                         where ORC.EMPRESA = OAT.EMPRESA
                                           and ORC.REVENDA = OAT.REVENDA
                                           and ORC.CONTATO = OAT.CONTATO
                                           and SITUACAO = 1
                                       ) > 0
                                  then 'S'
                                  else 'N'
                                  end
                            ) as orcamentoComprometido,
                            (Select count(OPO.DTA_AGENDAMENTO)
                               from OFI_PROGRAMACAO_OFICINA OPO
                              where OPO.EMPRESA = OAT.EMPRESA 
                                and OPO.REVENDA = OAT.REVENDA 
                                and OPO.CONTATO = OAT.CONTATO
                            ) as mecanicoProgramado,
                            (Select count(OSS.SERVICO)
                               from OFI_SERVICO_SOLICITADO OSS
                              where OSS.EMPRESA = OAT.EMPRESA
                                and OSS.REVENDA = OAT.REVENDA
                                and OSS.CONTATO = OAT.CONTATO
                            ) as quantidadeServicosSolicitados,
                            MOT.DES_MOTIVO as descricaoMotivo,
                            OAT.SITUACAO_XENTRY as situacaoXentry,
                            OAT.AGENDAMENTO_FLYCHAT as agendamentoFeitoViaFlyChat,
                            OAT.PARCEIRO_FLYCHAT as parceiroFlyChat
                     from CAC_CONTATO CC, OFI_PARAMETRO OP, OFI_ATENDIMENTO OAT left join GER_MOTIVO MOT on (OAT.EMPRESA = MOT.EMPRESA and
                                                                                                             OAT.REVENDA = MOT.REVENDA and 
                                                                                                             OAT.MOTIVO_CANCELAMENTO_AGENDA = MOT.MOTIVO)
                     where OAT.EMPRESA = CC.EMPRESA
                       and OAT.REVENDA = CC.REVENDA 
                       and OAT.CONTATO = CC.CONTATO 
                       and CC.EMPRESA = OP.EMPRESA 
                       and CC.REVENDA = OP.REVENDA 
                       and coalesce(CC.OS_CONTINUACAO,'N') = 'N' 
                       and ({clausulaCommandEmpRevenda.Command})
                       and (OAT.SITUACAO_AGENDAMENTO is null or OAT.SITUACAO_AGENDAMENTO = 'C') 
                       and ((OAT.SITUACAO <> 8) or ((OAT.SITUACAO = 8) and (OAT.SITUACAO_AGENDAMENTO = 'C'))) 
                       and ((OAT.DTA_AGENDAMENTO >= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataInicial.ToOADate()), banco)} and
                             OAT.DTA_AGENDAMENTO <  {CNPUtils.DataPSql(DateTime.FromOADate(request.DataFinal.AddDays(1).ToOADate()), banco)}
                            )
                            or
                            (OAT.DTA_TERMINO     >  {CNPUtils.DataPSql(DateTime.FromOADate(request.DataInicial.ToOADate()), banco)} and
                             OAT.DTA_TERMINO     <= {CNPUtils.DataPSql(DateTime.FromOADate(request.DataFinal.AddDays(1).ToOADate()), banco)})
                            or
                            (OAT.DTA_AGENDAMENTO  <  {CNPUtils.DataPSql(DateTime.FromOADate(request.DataInicial.ToOADate()), banco)} and 
                             OAT.DTA_TERMINO      >  {CNPUtils.DataPSql(DateTime.FromOADate(request.DataFinal.AddDays(1).ToOADate()), banco)})
                           )
                       and OAT.ORIGEM = 'O' 
                       and OAT.VENDEDOR_AGENDADO is not null ";

            // Rows kept have ORIGEM 'O', a scheduled seller, a contact that is not a continuation
            // (null counts as 'N'), and SITUACAO_AGENDAMENTO null or 'C'. Situation 8 survives
            // only together with 'C'. The date filter accepts appointments that start in
            // [DataInicial, DataFinal+1 day), end in (DataInicial, DataFinal+1 day], or span the
            // whole window. With DataInicial on the 10th and DataFinal on the 12th at midnight,
            // the bound is the 13th, so the whole 12th is included. The OADate round trip keeps
            // the dates at millisecond precision.
            return this.DbContext.ObterLista<ObterAgendaConsultorResponse>(sql, clausulaCommandEmpRevenda.Parameter);
        }

        /// <summary>
        /// Lists every file under the contact folder and its subfolders, giving each one's full
        /// path and bare name. A folder that does not exist yet is created here, so a contact with
        /// no documents gets an empty list rather than an error.
        /// </summary>
        public List<VincularDocumentosListaResponse> VincularDocumentosListar(int empresa, int revenda, int contato)
        {
            string diretorioPasta = this.ObterPastaContato(empresa, revenda, contato);
            // Cria o diretorio apenas quando Listar, testa o diretorio quando for outra operação
            // O erro deve ser apenas testar se foi criado com sucesso de tentar acessar a pasta ao listar
            if (!Directory.Exists(diretorioPasta))
            {
                Directory.CreateDirectory(diretorioPasta);
            }

            // Because the search includes subfolders, two entries can share NomeArquivo. Only
            // Caminho tells them apart.
            string[] arquivos = Directory.GetFiles(diretorioPasta, "*", SearchOption.AllDirectories);

            List<VincularDocumentosListaResponse> listaRetorno = new List<VincularDocumentosListaResponse>();
            foreach (var arquivo in arquivos)
            {
                VincularDocumentosListaResponse response = new VincularDocumentosListaResponse();
                response.Caminho = arquivo;
                response.NomeArquivo = Path.GetFileName(arquivo);

                listaRetorno.Add(response);
            }

            return listaRetorno;
        }

        /// <summary>
        /// Saves uploaded files into the contact folder under their bare file names. It returns a
        /// fixed success message even when every file was skipped for being null or empty.
        /// </summary>
        public string VincularDocumentosUpload(int empresa, int revenda, int contato, IFormFileCollection arquivos)
        {
            string diretorioPasta = this.ObterPastaContato(empresa, revenda, contato);
            // verifica o diretorio. Se não existe cria o diretorio sem se preocupar com a permissão
            Utils.FENLEMEXComponentes.FileUtils.TestaDiretorio(diretorioPasta);

            // Verifica se o arquivo já existe
            foreach (var arquivo in arquivos)
            {
                // Path.GetFileName drops any directory part of the client-supplied name. The
                // existence check and the write at 249 use the same combined path.
                if(File.Exists(Path.Combine(diretorioPasta, Path.GetFileName(arquivo.FileName))))
                {
                    throw new BeltaroException($"Arquivo {arquivo.FileName} já existe!", null, 412);
                }
            }

            foreach (var arquivo in arquivos)
            {
                // Null or zero-length entries are skipped without an error.
                if (arquivo != null && arquivo.Length > 0)
                {
                    try
                    {
                        using (var fileStream = new FileStream(Path.Combine(diretorioPasta, Path.GetFileName(arquivo.FileName)), FileMode.Create))
                        {
                            arquivo.OpenReadStream().CopyTo(fileStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A write failure stops the loop. Files already written earlier in this
                        // call stay on disk.
                        throw new BeltaroException("Erro ao salvar o arquivo! " + ex.Message, null, 412);
                    }
                }
            }

            return "Arquivo(s) salvo(s) com sucesso!";
        }

        /// <summary>
        /// Deletes one named file from the contact folder. A missing file throws with 412. A file
        /// that fails SegurancaArquivos validation returns an error text instead of throwing.
        /// </summary>
        public string VincularDocumentosExcluir(VincularDocumentosExcluirRequest request)
        {
            string diretorio = this.ObterPastaContato(request.Empresa, request.Revenda, request.Contato);
            string arquivo = Path.Combine(diretorio, request.NomeArquivo);
            Utils.FENLEMEXComponentes.FileUtils.TestaDiretorio(diretorio);

            if (!File.Exists(arquivo))
            {
                throw new BeltaroException($"Arquivo não encontrado!", null, 412);
            }

            try
            {
                // The delete goes through CaminhoSeguro, not the combined path built above.
                // IsValid being null is treated as invalid.
                SegurancaArquivos segurancaArquivos = new SegurancaArquivos(arquivo, request.NomeArquivo);
                if(segurancaArquivos.IsValid.GetValueOrDefault(false))
                {
                    File.Delete(segurancaArquivos.CaminhoSeguro);
                    return "Arquivo excluído com sucesso!";
                }

                return "Erro ao excluir o arquivo!";
            }
            catch(Exception ex)
            {
                // Any exception here, including from SegurancaArquivos, is rethrown without the
                // 412 status used for the not-found case.
                throw new BeltaroException($"Erro ao excluir o arquivo: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the whole file as a byte array, read fully into memory. It takes the same
        /// request type as the delete and locates the file the same way.
        /// </summary>
        public byte[] VincularDocumentosDownload(VincularDocumentosExcluirRequest request)
        {
            string diretorio = this.ObterPastaContato(request.Empresa, request.Revenda, request.Contato);
            string arquivo = Path.Combine(diretorio, request.NomeArquivo);
            Utils.FENLEMEXComponentes.FileUtils.TestaDiretorio(diretorio);

            if (!File.Exists(arquivo))
            {
                throw new BeltaroException("Arquivo não encontrado!", null, 412);
            }
            try
            {
                SegurancaArquivos segurancaArquivos = new SegurancaArquivos(arquivo, request.NomeArquivo);

                if (segurancaArquivos.IsValid.GetValueOrDefault(false))
                {
                    byte[] arrayBytes = File.ReadAllBytes(segurancaArquivos.CaminhoSeguro);
                    return arrayBytes;
                }

                // This throw is inside the try, so the catch below wraps it again. The caller then
                // sees "Erro ao fazer o download do arquivo: Erro ao fazer o download do arquivo".
                throw new BeltaroException("Erro ao fazer o download do arquivo");
            }
            catch(Exception ex)
            {
                throw new BeltaroException($"Erro ao fazer o download do arquivo: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds the contact folder from the office parameter DIR_PASTA_DOC_VINCULADO of the given
        /// company and branch. With the parameter "X:\docs", company 1, branch 2 and contact 345,
        /// the result is "X:\docs\1-2-345".
        /// </summary>
        public string ObterPastaContato(int empresa, int revenda, int contato)
        {
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
            string ofiParmttDirPastaDocVinculado = ofiParametroModulo.ObterParametroOficina(empresa, revenda, "DIR_PASTA_DOC_VINCULADO");

            if (string.IsNullOrEmpty(ofiParmttDirPastaDocVinculado))
            {
                throw new BeltaroException("Diretório da Pasta de Documentos Vinculados não informada nos Parâmetros da Oficina.", null, 412);
            }

            // Adds a backslash only when one is missing, so "X:\docs" and "X:\docs\" lead to the
            // same folder.
            if (!ofiParmttDirPastaDocVinculado.EndsWith(@"\"))
            {
                ofiParmttDirPastaDocVinculado += @"\";
            }

            return ofiParmttDirPastaDocVinculado + $@"{empresa}-{revenda}-{contato}";
        }

        /// <summary>
        /// Confirma o agendamento do consultor.
        /// </summary>
        /// <param name="request">Parâmetros da consulta.</param>
        /// <returns></returns>
        public string ConfirmarAgendamentoConsultor(VeiAtualizaCRMFCAModel request)
        {
            // The transaction is still null while the service record is read and
            // LanreriaParametroModulo is built, so those reads run outside it. The transaction starts
            // only after the checks pass.
            DbTransaction dbTransaction = null;
            string marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo(this.DbContext, dbTransaction);
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo(this.DbContext);

            // Reads the appointment before any transaction exists. Both checks below throw outside
            // the try, so they need no rollback and keep status 412.
            DTO.Models.Oficina.OfiAtendimento atendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, dbTransaction);

            if(atendimento == null)
            {
                throw new BeltaroException("Atendimento não encontrado para o contato informado!", null, 412);
            }
            // A non-null confirmation date means the appointment was already confirmed. A second
            // call is rejected rather than overwriting the date.
            if (atendimento.DtaConfirmacaoAgendamento != null)
            {
                throw new BeltaroException("Confirmação do agendamento já realizada.", null, 412);
            }

            try
            {
                // Company and branch are set on the module before AtualizaCRMFCA uses it.
                lanreriaParametroModulo.Empresa = request.Empresa;
                lanreriaParametroModulo.Revenda = request.Revenda;

                dbTransaction = this.DbContext.BeginTrasaction();

                ofiAtendimentoModulo.ConfirmarDataAgendamento(request.Empresa, request.Revenda, request.Contato, request.Usuario, dbTransaction);

                // For RALRETOR, CHRY and JEEP dealers the CRM update runs in the same transaction as
                // the confirmation. It sends status 5 with the code fields set to zero and a fixed
                // description, so a CRM failure also rolls back the confirmation.
                if(CNPMarcas.VerificaMarca(marca, "RALRETOR") || CNPMarcas.VerificaMarca(marca, "CHRY") || CNPMarcas.VerificaMarca(marca, "JEEP"))
                {
                    // These assignments change the caller's request object itself. After the call,
                    // the caller sees the fixed status, the zeroed codes and the description.
                    request.CodigoStatus = 5;
                    request.CodigoMotivo = 0;
                    request.Providencia = 0;
                    request.FormaContato = 0;
                    request.Cliente = 0;
                    request.ProdutoComprado = "";
                    request.Chassi = "";
                    request.Descricao = "AGENDAMENTO CONFIRMADO.";

                    lanreriaParametroModulo.AtualizaCRMFCA(request);
                }

                // Commit happens only after both the date confirmation and, when it applies, the
                // CRM update have succeeded.
                this.DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including a 412 from a called module, is rolled
                // back and reported as status 500.
                this.DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException(ex, "Erro ao Confirmar Agendamento do Consultor", ex.Message, new StackTrace(true), 500);
            }

            return "Agendamento confirmado com sucesso!";
        }

        /// <summary>
        /// Cancela o agendamento do consultor.
        /// </summary>
        /// <param name="request">Parâmetros da consulta.</param>
        /// <returns></returns>
        public string CancelarAgendamentoConsultor(ExcluirAgendamentoConsultorModel request)
        {
            // The brand decides which of the steps below run. The modules created after it all
            // share this DbContext.
            string marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda, this.DbContext);
            OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo(this.DbContext);
            OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo(this.DbContext);
            ToyEventoModulo toyEventoModulo = new ToyEventoModulo(request.Empresa, request.Revenda, this.DbContext);
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo(this.DbContext);
            AtendimentoOficinaModulo dmsAtendimentoOficinaModulo = new AtendimentoOficinaModulo(this.DbContext);
            VwbParametroModulo vwbParametroModulo = new VwbParametroModulo(this.DbContext);
            FuncoesGeraisOficinaModulo oficinaModulo = new FuncoesGeraisOficinaModulo(this.DbContext);
            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo(this.DbContext);
            NisServiceBookModulo nisServiceBookModulo = new NisServiceBookModulo(this.DbContext);

            // The transaction starts before the checks, so the checks and all writes below run on
            // the same transaction.
            IDbTransaction dbTransaction = this.DbContext.IniciaTransacao();

            try
            {
                // For this brand, cancelling is refused while the contact has pending parts
                // requests or linked service orders. Both checks run before anything is deleted.
                if (CNPMarcas.VerificaMarca(marca, "RENA") && ofiPecaPendenteModulo.VerificaTemProvidencia(request.Empresa, request.Revenda, request.Contato, dbTransaction))
                {
                    throw new BeltaroException("O agendamento não pode ser cancelado, pois há solicitação de providência para itens do contato", null, 412);
                }

                if (CNPMarcas.VerificaMarca(marca, "RENA") && ofiOrdemServicoModulo.VerificaTemOrdemServico(request.Empresa, request.Revenda, request.Contato, dbTransaction))
                {
                    throw new BeltaroException("O agendamento não pode ser cancelado, pois há ordens de serviço vinculadas ao contato", null, 412);
                }

                // The delete runs for every brand. So does the event insert that follows it.
                dmsAtendimentoOficinaModulo.ExcluirAgendamento(request.Empresa, request.Revenda, request.Contato, request.MotivoExclusaoAgendamento, request.ObservacaoExclusao, gerRevendaModulo, request.Usuario, "C", dbTransaction);

                toyEventoModulo.InserirToyEventoDCheck(request.Contato, "ACC", dbTransaction);

                // The appointment is read after the delete, in the same transaction. The brand
                // steps below check for null, so they are skipped when nothing is found.
                DTO.Models.Oficina.OfiAtendimento atendimento = ofiAtendimentoModulo.ObterAtendimento(request.Empresa, request.Revenda, request.Contato, dbTransaction);

                if (CNPMarcas.VerificaMarca(marca, "GM") && atendimento != null)
                {
                    ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(request.Empresa, request.Revenda, request.Contato, "E", dbTransaction);
                }

                // This step needs the brand, type "A", an appointment, and UtilizaSob all true. A
                // failure while sending is caught and only marks the flag "N". It does not cancel
                // the cancellation. An empty result leaves the flag unchanged.
                if (CNPMarcas.VerificaMarca(marca, "VW") && gerRevendaModulo.TipoMarca == "A" && atendimento != null && vwbParametroModulo.UtilizaSob(request.Empresa, request.Revenda))
                {
                    try
                    {
                        string xml = oficinaModulo.EnviaAgendamentoSOB(request.Empresa, request.Revenda, request.Contato, 0, 4, "A", dbTransaction);

                        if (!string.IsNullOrEmpty(xml))
                        {
                            ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(request.Empresa, request.Revenda, request.Contato, "N", dbTransaction);
                        }
                    }
                    catch
                    {
                        ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(request.Empresa, request.Revenda, request.Contato, "N", dbTransaction);
                    }
                }

                if (CNPMarcas.VerificaMarca(marca, "RENA"))
                {
                    // For each returned item that has a stock item, the stored budgeted quantity
                    // is updated with the item's quantity. This happens only when the current
                    // budgeted quantity is above zero.
                    IList<DTO.Models.Oficina.DadosCancelAgendamentoResponse> DadosCancelAgendamento = ofiOrdemServicoModulo.ObterDadosCancelAgendamento(request.Empresa, request.Revenda, request.Contato, dbTransaction);

                    foreach (DTO.Models.Oficina.DadosCancelAgendamentoResponse itemRenault in DadosCancelAgendamento)
                    {
                        if (itemRenault.ItemEstoque != null)
                        {
                            if (pecItemRevendaModulo.ObterQtdeOrcada(request.Empresa, request.Revenda, itemRenault.ItemEstoque.Value, dbTransaction) > 0)
                            {
                                pecItemRevendaModulo.AtualizarQtdeOrcada(request.Empresa, request.Revenda, itemRenault.ItemEstoque.Value, itemRenault.Quantidade, dbTransaction);
                            }
                        }
                    }
                }

                if (CNPMarcas.VerificaMarca(marca, "NISS"))
                {
                    // The service-book call gets no transaction argument. It runs before the
                    // commit, and DataAgendamento must have a value whenever IdAgendamentoSB is
                    // filled.
                    DTO.Models.Oficina.ObterDadosAgendamentoResponse dadosAgendamento = ofiAtendimentoModulo.ObterDadosAgendamento(request.Empresa, request.Revenda, request.Contato, dbTransaction);
                    if (!string.IsNullOrEmpty(dadosAgendamento.IdAgendamentoSB))
                    {
                        nisServiceBookModulo.CancelarAgendamentoOficina(request.Empresa, request.Revenda, request.Contato, dadosAgendamento.IdAgendamentoSB, dadosAgendamento.DataAgendamento.Value);
                    }
                }

                this.DbContext.CommitTransaction(dbTransaction);
            }
            catch (BeltaroException lx)
            {
                // A BeltaroException with status 412 keeps its own message and status for the
                // caller. Any other status becomes a generic message with 500.
                this.DbContext.RollbackTransaction(dbTransaction);
                if (lx.GetStatusCode() == 412)
                {
                    throw new BeltaroException(lx, lx.Message, lx.Message, new StackTrace(true), 412);
                }
                else
                {
                    throw new BeltaroException(lx, "Erro ao Cancelar Agendamento do Consultor", lx.Message, new StackTrace(true), 500);
                }
            }
            catch (Exception ex)
            {
                // Any exception that is not a BeltaroException is rolled back and reported with
                // status 500.
                this.DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException(ex, "Erro ao Cancelar Agendamento do Consultor", ex.Message, new StackTrace(true), 500);
            }

            return "Agendamento cancelado com sucesso!";
        }

        /// <summary>
        /// Inicia a tela do Agendamento da Oficina
        /// </summary>
        public IniciarAgendamentoResponse IniciarAgendamento(IniciarAgendamentoRequest request)
        {
            // These modules are built without this DbContext, unlike those in the methods above.
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            IniciarAgendamentoResponse response = new IniciarAgendamentoResponse(request.Empresa, request.Revenda);
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            VwbParametroModulo vwbParametroModulo = new VwbParametroModulo();
            OfiFichaProprietarioModulo ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo();
            GerLogCadastrosModulo gerLogCadastrosModulo = new GerLogCadastrosModulo();
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo(request.Empresa, request.Revenda);

            // Código iniciado como -1 representa um novo Agendamento (a ProcGravaAgenda se agarra com -1 para criar o registro)
            if (request.Contato == 0)
            {
                request.Contato = -1;
            }

            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            var marca = gerRevendaModulo.Marca;
            string tipoMarca = gerRevendaModulo.TipoMarca;

            // This flag controls the ElsaPro button and the condition-of-use panel.
            bool isVw = CNPMarcas.VerificaMarca(marca, "VW");

            // btnGravarIniciativa
            response.IniciativaEnabled = funcoesGerais.PermissaoFuncao(request.UsuarioLogado, 465);

            // btnElsapro
            response.ElsaProVisible = (vwbParametroModulo.UrlElsapro(request.Empresa, request.Revenda) != string.Empty) & isVw;

            // Painel de Classificação de Condição de Uso
            if (isVw)
            {
                // PnlClassificaCondicao
                response.ClassificaCondicaoVisible = true;

                // btnGravarClassificaCond
                response.ClassificaCondicaoEnabled = funcoesGerais.PermissaoFuncao(request.UsuarioLogado, 716);

                // gridCondUso
                response.CondicaoUsoVisible = true;
                response.CondicaoUsoItemIndex = null;
            }
            else
            {
                // PnlClassificaCondicao
                response.ClassificaCondicaoVisible = false;

                // gridCondUso
                response.CondicaoUsoVisible = false;
            }

            // Only positive contact numbers load an existing appointment. New appointments, which
            // were set to -1 above, take the else branch.
            if (request.Contato > 0)
            {
                // Configura se a tela inicial é de Edição do Agendamento
                MostraAgendamento(ref response, ref request);

                // Listar veículos do proprietário
                var VeiculosClienteLista = ofiFichaProprietarioModulo.ObterListaVeiculosCliente(request.Cliente);

                if (VeiculosClienteLista.Count > 0)
                {
                    if (VeiculosClienteLista[0].Spmc != null)
                    {
                        // Only the first vehicle in the list is checked. Spmc is cast to char and
                        // compared with 'S', and any other value leaves response.Spmc at its
                        // default.
                        int? clasSpmc = (int?)((char?)VeiculosClienteLista[0].Spmc);

                        if (clasSpmc == 'S')
                        {
                            response.Spmc = true;
                        }
                    }
                }

                ObterUltimasAlteracoesDepartamentoRequest parUltimasAlteracoes = new ObterUltimasAlteracoesDepartamentoRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                };

                response.UltimasAlteracoesDeptoList = gerLogCadastrosModulo.ObterUltimasAlteracoesDepartamento(parUltimasAlteracoes);
            }
            else
            {
                // This lookup uses the seller's own company and branch, which can differ from the
                // appointment's.
                int fatVendedor = fatVendedorModulo.ObterDepartamentoVendedor(request.EmpresaVendedor, request.RevendaVendedor, request.Vendedor,null);

                response.Departamento = fatVendedor;
                response.FormaContato = ofiParametroModulo.FormaContato;
                response.Origem = ofiParametroModulo.ObterOrigemTrafego(request.Empresa, request.Revenda);
                response.TipoContato = (double?)ofiParametroModulo.TipoContato;
                response.SubTipoContato = (double?)ofiParametroModulo.SubTipoContato;
                // A new appointment gets the server's local current time as its contact date.
                response.DataContato = DateTime.Now;
            }

            // Atualiza as propiedades dos controles no form (eventos FormCreate e FormShow)
            FormCreate(ref response, request, marca, tipoMarca);
            FormShow(ref response, request, gerRevendaModulo, marca, tipoMarca);

            return response;
        }
    }
}
