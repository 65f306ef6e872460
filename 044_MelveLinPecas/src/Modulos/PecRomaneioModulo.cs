/*
 * Reads and writes PEC_ROMANEIO rows, where each row is one item line filed under a romaneio
 * number for a contact, and turns a romaneio into printable output. The print path starts with
 * ListaRomaneiosDoContatoParaImpressao, which identifies the romaneio. GeraArquivoEtiqueta then
 * reads the printer stored on the rows, loads the header data and the items, and produces a text
 * report, ZPL label text or Bematech text, chosen by the printer's ImpressoraEtiqueta code and the
 * contact's department. GeraArquivoPDF puts that output into an A4 PDF with iTextSharp and can add
 * mechanic and parts-separator signature images. Most queries run through the inherited DbContext
 * with colon-prefixed named parameters, and the identifier model returned by the listing is reused
 * as the parameter object by the later queries and updates.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Extensions;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.codec;
using System.Net;
using System.IO;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Implements IPecRomaneioModulo on top of BaseModulo. It declares no fields of its own, so
    /// between calls the only state is whatever BaseModulo keeps and what is stored in the
    /// database.
    /// </summary>
    public class PecRomaneioModulo : BaseModulo, IPecRomaneioModulo
    {
        /// <summary>
        /// Builds the module without an explicit context. How DbContext is then obtained is left to
        /// BaseModulo's parameterless constructor.
        /// </summary>
        public PecRomaneioModulo() : base()
        {

        }

        /// <summary>
        /// Hands the given context to BaseModulo, so the SQL below runs through it. Methods that
        /// take a transaction argument pass it to that same context.
        /// </summary>
        public PecRomaneioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            
        }

        #region Métodos Públicos

        /// <summary>
        /// Listar PecRomaneio
        /// </summary>
        /// <returns>Lista de objetos do tipo PecRomaneioModel.</returns>
        public List<PecRomaneioModel> ObterListaPecRomaneio()
        {
            // Selects the full PEC_ROMANEIO column set, aliased to PecRomaneioModel property names
            // so the mapper can fill the model by name. There is no WHERE clause, so the whole
            // table comes back.
            string cmdText = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					NRO_OS NroOs,
					NRO_LANCAMENTO NroLancamento,
					ROMANEIO Romaneio,
					IMPRESSORA Impressora,
					OBSERVACAO Observacao,
					ITEM_ESTOQUE ItemEstoque,
					TIPO Tipo,
					DIRECAO Direcao,
					SOLICITANTE Solicitante,
					QUANTIDADE Quantidade,
					SITUACAO Situacao,
					VAL_UNITARIO ValUnitario,
					DTA_REQUISICAO DtaRequisicao,
					TIPO_ATENDIMENTO TipoAtendimento,
					QTD_CONFERIDA QtdConferida,
					USUARIO_CONFERENCIA UsuarioConferencia,
					NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
					NUMERO_VOLUME NumeroVolume,
					ESPECIE_VOLUME EspecieVolume,
					QTD_VOLUMES QtdVolumes,
					ORDEM_IMPRESSAO OrdemImpressao,
					USUARIO_SEPARACAO UsuarioSeparacao,
					DTA_INICIO_SEPARACAO DtaInicioSeparacao,
					DTA_ENTREGA_EXPEDICAO DtaEntregaExpedicao,
					MOTIVO_PROBLEMA MotivoProblema FROM PEC_ROMANEIO ";

            return DbContext.ObterLista<PecRomaneioModel>(cmdText);
        }

        /// <summary>
        /// Lista objetos do tipo PecRomaneioModel.
        /// </summary>
        /// <param name="empresa">Empresa</param> 
        /// <param name="rrevenda">Revenda</param> 
        /// <param name="nroOs">Número da OS</param>
        /// <param name="lancamentos">Lançamentos da OS</param>
        /// <returns>Lista de objetos do tipo PecRomaneioModel.</returns>
        public List<PecRomaneioModel> ObterListaPecRomaneio(int empresa, int rrevenda, int nroOs, List<int> lancamentos, IDbTransaction dbTransaction = null)
        {
            // Uses the same column list, limited to one OS within a company and resale and to a
            // set of its launch numbers. :lancamentos is bound to the list itself for the IN
            // clause, so the expansion into separate values is left to the context.
            string cmdText = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					NRO_OS NroOs,
					NRO_LANCAMENTO NroLancamento,
					ROMANEIO Romaneio,
					IMPRESSORA Impressora,
					OBSERVACAO Observacao,
					ITEM_ESTOQUE ItemEstoque,
					TIPO Tipo,
					DIRECAO Direcao,
					SOLICITANTE Solicitante,
					QUANTIDADE Quantidade,
					SITUACAO Situacao,
					VAL_UNITARIO ValUnitario,
					DTA_REQUISICAO DtaRequisicao,
					TIPO_ATENDIMENTO TipoAtendimento,
					QTD_CONFERIDA QtdConferida,
					USUARIO_CONFERENCIA UsuarioConferencia,
					NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
					NUMERO_VOLUME NumeroVolume,
					ESPECIE_VOLUME EspecieVolume,
					QTD_VOLUMES QtdVolumes,
					ORDEM_IMPRESSAO OrdemImpressao,
					USUARIO_SEPARACAO UsuarioSeparacao,
					DTA_INICIO_SEPARACAO DtaInicioSeparacao,
					DTA_ENTREGA_EXPEDICAO DtaEntregaExpedicao,
					MOTIVO_PROBLEMA MotivoProblema FROM PEC_ROMANEIO
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs AND NRO_LANCAMENTO IN :lancamentos ";

            // rrevenda is bound under the name revenda to match :revenda in the SQL. The other
            // anonymous members take their names from the variables, so renaming one of those
            // variables would also change its bound name.
            return DbContext.ObterLista<PecRomaneioModel>(cmdText, new { empresa, revenda = rrevenda, nroOs, lancamentos }, dbTransaction);
        }

        /// <summary>
        /// Obtém objetos do tipo PecRomaneioModel para manipulação.
        /// </summary>
        /// <param name="identificadorRegistro">Objeto de identificaçao do registro.</param>
        /// <returns>Lista de objetos do tipo PecRomaneioModel.</returns>
        public List<PecRomaneioModel> ObterRegistroPecRomaneio(PecRomaneioBaseModel identificadorRegistro, IDbTransaction dbTransaction = null)
        {
            // Filters only by company, resale and contact. It therefore returns every item line of
            // every romaneio for that contact. :Empresa, :Revenda and :Contato are read from
            // properties of identificadorRegistro.
            string cmdText = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					CONTATO Contato,
					NRO_OS NroOs,
					NRO_LANCAMENTO NroLancamento,
					ROMANEIO Romaneio,
					IMPRESSORA Impressora,
					OBSERVACAO Observacao,
					ITEM_ESTOQUE ItemEstoque,
					TIPO Tipo,
					DIRECAO Direcao,
					SOLICITANTE Solicitante,
					QUANTIDADE Quantidade,
					SITUACAO Situacao,
					VAL_UNITARIO ValUnitario,
					DTA_REQUISICAO DtaRequisicao,
					TIPO_ATENDIMENTO TipoAtendimento,
					QTD_CONFERIDA QtdConferida,
					USUARIO_CONFERENCIA UsuarioConferencia,
					NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
					NUMERO_VOLUME NumeroVolume,
					ESPECIE_VOLUME EspecieVolume,
					QTD_VOLUMES QtdVolumes,
					ORDEM_IMPRESSAO OrdemImpressao,
					USUARIO_SEPARACAO UsuarioSeparacao,
					DTA_INICIO_SEPARACAO DtaInicioSeparacao,
					DTA_ENTREGA_EXPEDICAO DtaEntregaExpedicao,
					MOTIVO_PROBLEMA MotivoProblema FROM PEC_ROMANEIO 
					WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato ";


            return DbContext.ObterLista<PecRomaneioModel>(cmdText, identificadorRegistro, dbTransaction);
        }

        /// <summary>
        /// Insere geração de PecRomaneio
        /// </summary>
        /// <param name="registro">DTO com informações do registro do tipo PecRomaneio.</param>
        public string CriaRegistroPecRomaneio(PecRomaneioModel registro, IDbTransaction dbTransaction = null)
        {
            // The column list and the VALUES list are parallel, with 28 entries each. A new column
            // must go at the same position in both lists and must exist as a property on
            // PecRomaneioModel, because those property names supply the :parameters. The signature
            // ID columns are not part of this insert; AtualizaAssinatura and
            // AtualizaAssinaturaSeparador set them.
            string cmdText = $@"INSERT INTO PEC_ROMANEIO (EMPRESA,
					REVENDA,
					CONTATO,
					NRO_OS,
					NRO_LANCAMENTO,
					ROMANEIO,
					IMPRESSORA,
					OBSERVACAO,
					ITEM_ESTOQUE,
					TIPO,
					DIRECAO,
					SOLICITANTE,
					QUANTIDADE,
					SITUACAO,
					VAL_UNITARIO,
					DTA_REQUISICAO,
					TIPO_ATENDIMENTO,
					QTD_CONFERIDA,
					USUARIO_CONFERENCIA,
					NUMERO_NOTA_FISCAL_ENTRADA,
					NUMERO_VOLUME,
					ESPECIE_VOLUME,
					QTD_VOLUMES,
					ORDEM_IMPRESSAO,
					USUARIO_SEPARACAO,
					DTA_INICIO_SEPARACAO,
					DTA_ENTREGA_EXPEDICAO,
					MOTIVO_PROBLEMA) VALUES (:Empresa,
					:Revenda,
					:Contato,
					:NroOs,
					:NroLancamento,
					:Romaneio,
					:Impressora,
					:Observacao,
					:ItemEstoque,
					:Tipo,
					:Direcao,
					:Solicitante,
					:Quantidade,
					:Situacao,
					:ValUnitario,
					:DtaRequisicao,
					:TipoAtendimento,
					:QtdConferida,
					:UsuarioConferencia,
					:NumeroNotaFiscalEntrada,
					:NumeroVolume,
					:EspecieVolume,
					:QtdVolumes,
					:OrdemImpressao,
					:UsuarioSeparacao,
					:DtaInicioSeparacao,
					:DtaEntregaExpedicao,
					:MotivoProblema) ";

            // The result is a message string, not a flag. Any positive affected-row count gives
            // the success text, and zero gives the other text. Callers that compare these texts
            // depend on their exact wording.
            if (DbContext.Execute(cmdText, registro, dbTransaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Altera PecRomaneio
        /// </summary>
        /// <param name="registro">DTO com informações do registro do tipo PecRomaneio.</param>
		/// <param name="identificadorRegistro">DTO com informações do registro do tipo PecRomaneio.</param>
        public string AlteraRegistroPecRomaneio(PecRomaneioModel registro, PecRomaneioBaseModel identificadorRegistro, IDbTransaction dbTransaction = null)
        {
            // Every column is overwritten from registro, including the key columns, so one call
            // can move rows to another key. The WHERE clause uses the Original* values taken from
            // identificadorRegistro. Because that key is only company, resale and contact, every
            // row of the contact receives the same values.
            string cmdText = "UPDATE PEC_ROMANEIO SET EMPRESA = :Empresa," +
					"REVENDA = :Revenda," +
					"CONTATO = :Contato," +
					"NRO_OS = :NroOs," +
					"NRO_LANCAMENTO = :NroLancamento," +
					"ROMANEIO = :Romaneio," +
					"IMPRESSORA = :Impressora," +
					"OBSERVACAO = :Observacao," +
					"ITEM_ESTOQUE = :ItemEstoque," +
					"TIPO = :Tipo," +
					"DIRECAO = :Direcao," +
					"SOLICITANTE = :Solicitante," +
					"QUANTIDADE = :Quantidade," +
					"SITUACAO = :Situacao," +
					"VAL_UNITARIO = :ValUnitario," +
					"DTA_REQUISICAO = :DtaRequisicao," +
					"TIPO_ATENDIMENTO = :TipoAtendimento," +
					"QTD_CONFERIDA = :QtdConferida," +
					"USUARIO_CONFERENCIA = :UsuarioConferencia," +
					"NUMERO_NOTA_FISCAL_ENTRADA = :NumeroNotaFiscalEntrada," +
					"NUMERO_VOLUME = :NumeroVolume," +
					"ESPECIE_VOLUME = :EspecieVolume," +
					"QTD_VOLUMES = :QtdVolumes," +
					"ORDEM_IMPRESSAO = :OrdemImpressao," +
					"USUARIO_SEPARACAO = :UsuarioSeparacao," +
					"DTA_INICIO_SEPARACAO = :DtaInicioSeparacao," +
					"DTA_ENTREGA_EXPEDICAO = :DtaEntregaExpedicao," +
					"MOTIVO_PROBLEMA = :MotivoProblema " +
					"WHERE " +
					"EMPRESA = :OriginalEmpresa " +
					"AND REVENDA = :OriginalRevenda " +
					"AND CONTATO = :OriginalContato ";

            // When the identifier carries a printer, the update is further limited to rows with
            // that printer. Without a printer, all rows of the contact match.
            if (identificadorRegistro.Impressora.HasValue)
                cmdText += " AND IMPRESSORA = :OriginalImpressora ";

            // PecRomaneioUpdateModel combines the new values from registro and the Original* key
            // values in one parameter object. It follows the same success and failure text
            // convention as the insert.
            if (DbContext.Execute(cmdText, new PecRomaneioUpdateModel(registro, identificadorRegistro), dbTransaction) > 0)
                return "Registro atualizado com sucesso";

            return "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// Moves the matching item lines, selected by old romaneio, item and launch number within
        /// the contact, to romaneioNovo and sets their situation in the same statement. The
        /// affected-row count is discarded, so a call that matches nothing gives no signal.
        /// </summary>
        public void AlteraRegistroPecRomaneio(int empresa, int revenda, long romaneio, long contato, int? nroLancamento, int itemEstoque, char situacao, long romaneioNovo, IDbTransaction dbTransaction = null)
        {
            var cmdText = @"UPDATE PEC_ROMANEIO SET 
                        ROMANEIO = :romaneioNovo,
                        SITUACAO = :situacao
					WHERE 
					EMPRESA = :empresa 
					AND REVENDA = :revenda 
					AND CONTATO = :contato
                    AND ROMANEIO = :romaneio
                    AND ITEM_ESTOQUE = :itemEstoque
                    AND NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(cmdText, new
            {
                empresa,
                revenda,
                romaneio,
                contato,
                nroLancamento,
                itemEstoque,
                situacao,
                romaneioNovo
            }, dbTransaction);
        }

        /// <summary>
        /// Metodo para obtenção de romaneios disponíveis ao atendimento
        /// </summary>
        /// <param name="pecContatoRomaneio">Identificação do contato do cliente.</param>
        /// <param name="romaneio">Romaneio a filtrar, quando informado.</param>
        /// <returns>Lista de romaneios</returns>
        public List<PecIdentificadorRomaneioModel> ListaRomaneiosDoContatoParaImpressao(PecRomaneioBaseModel pecContatoRomaneio, long? romaneio = null)
        {

            // The requesting user is selected back as a bound constant column, so each returned
            // identifier carries it. AtualizaGerImpressaoRomaneio later writes that Usuario into
            // USUARIO_IMPRESSAO. The join with CAC_CONTATO supplies Origem, and Origem decides the
            // 'O' branches of the print queries.
            string cmdText = $@"SELECT PR.EMPRESA Empresa,
                    :Usuario Usuario,
					PR.REVENDA Revenda,
					PR.ROMANEIO Romaneio,
					CC.ORIGEM Origem,
					PR.TIPO TipoOrigem
					FROM PEC_ROMANEIO PR
					INNER JOIN CAC_CONTATO CC ON PR.EMPRESA = CC.EMPRESA AND PR.REVENDA = CC.REVENDA AND PR.CONTATO = CC.CONTATO
					WHERE PR.EMPRESA = :Empresa AND PR.REVENDA = :Revenda AND PR.CONTATO = :Contato ";

            // The romaneio filter is added only when a number is given. Otherwise every romaneio
            // of the contact is listed, and GeraArquivoPDF prints only the first one.
            if (romaneio != null)
                cmdText += " AND PR.ROMANEIO = :romaneio ";

            // Grouping reduces the per-item rows to one row per romaneio, origin and type. If one
            // romaneio's rows held two different TIPO values, that romaneio would appear twice.
            cmdText += " GROUP BY PR.EMPRESA, PR.REVENDA, PR.ROMANEIO, CC.ORIGEM, PR.TIPO ";

            // The anonymous member names match the placeholders. romaneio is bound even when its
            // condition was not appended.
            return DbContext.ObterLista<PecIdentificadorRomaneioModel>(cmdText, new
            {
                Empresa = pecContatoRomaneio.Empresa,
                Revenda = pecContatoRomaneio.Revenda,
                Contato = pecContatoRomaneio.Contato,
                Usuario = pecContatoRomaneio.Usuario,
                romaneio
            });
        }

        /// <summary>
        /// Builds a selection list of the contact's romaneios. The SQL and the column settings are
        /// placed on a CNPComponentes.SelRegistro, execute() is called on it, and that same object
        /// is returned.
        /// </summary>
        public CNPComponentes.SelRegistro SelRegistroListaRomaneio(SelRegistroRomaneio pFiltro)
        {
            // The filter values are written into the SQL text itself, because SelRegistro receives
            // only fCommandText and no parameter object. The CASE expressions turn the
            // single-letter ORIGEM and TIPO codes into display labels. Any code not listed there
            // yields NULL in that column.
            var cmdText = $@"SELECT
					PR.ROMANEIO Romaneio,
                    case CC.ORIGEM when 'A' then 'Mensagem SMS' 
                                    when 'C' then 'Consórcio' 
                                    when 'E' then 'Entradas' 
                                    when 'G' then 'Seguro'
                                    when 'M' then 'Manual' 
                                    when 'O' then 'Oficina' 
                                    when 'P' then 'Peças' 
                                    when 'R' then 'Revisão'
                                    when 'S' then 'Pesquisa Satisfação' 
                                    when 'T' then 'Telefone' 
                                    when 'V' then 'Veículos' 
                                    when 'K' then 'Atualização de KM'
                                    when 'N' then 'Retenção' end Origem,
					case PR.TIPO when 'D' then 'Romaneio de Devolução' 
                                    when 'E' then 'Romaneio de Empréstimo' 
                                    when 'T' then 'Romaneio de Entrada' 
                                    when 'V' then 'Romaneio de Venda' end Tipo,
                    PR.DTA_REQUISICAO DtaRequisicao
					FROM PEC_ROMANEIO PR
					INNER JOIN CAC_CONTATO CC ON PR.EMPRESA = CC.EMPRESA AND PR.REVENDA = CC.REVENDA AND PR.CONTATO = CC.CONTATO
					WHERE PR.EMPRESA = {pFiltro.Empresa} AND PR.REVENDA = {pFiltro.Revenda} AND PR.CONTATO = {pFiltro.Contato}
                     GROUP BY PR.ROMANEIO, CC.ORIGEM, PR.TIPO, PR.DTA_REQUISICAO ";

            // Colunas lists the SQL aliases in select order, and fCampoChave names Romaneio among
            // them. Both must change together with the aliases in the query. fSelecionados is
            // copied from the filter.
            var selRegistro = new CNPComponentes.SelRegistro
                {
                    fChaveTipoString = false,
                    fCampoChave = "Romaneio",
                    fSeparadorCampo = ";",
                    fSeparadorRegistro = ",",
                    fCommandText = cmdText,
                    Colunas = new string[] { "Romaneio", "Origem", "Tipo", "DtaRequisicao" },
                    fIndice = 0,
                    fMultiplaEscolha = false,
                    fSelecionados = pFiltro.Selecionados
                };

            // execute() runs on the configured object before it is returned, so the caller
            // receives it already executed.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Resolves the printer configuration for the printer recorded on the identifier.
        /// </summary>
        public GerImpressoraModel BuscaConfiguracaoImpressora(PecRomaneioBaseModel identificador)
        {
            // Without a printer number there is nothing to look up, so the call fails with 412
            // Precondition Failed before any query runs.
            if (!identificador.Impressora.HasValue)
                throw new MelveLin.ExceptionManager.BeltaroException("Não existe impressora selecionada para consulta dos parâmetros de configuração", httpStatusCode: System.Net.HttpStatusCode.PreconditionFailed);

            // Delegates to GerImpressoraModulo with the identifier's company, resale and printer
            // number.
            return GerImpressoraModulo.GetGerImpressoraParaRomaneio(identificador.Empresa, identificador.Revenda, identificador.Impressora.Value);
        }

        // CRIA ARQUIVO PDF
        public byte[] GeraArquivoPDF(RomaneioIdentificador Identificador, PecRomaneioAssinaturasRequest assinaturas = null)
        {
            // A signature counts as present when the mechanic's or the separator's base64 text is
            // non-empty. The null-conditional chain treats a missing request or a missing
            // sub-object as absent.
            var possuiAssinatura = !string.IsNullOrEmpty(assinaturas?.Mecanico?.Assinatura) || !string.IsNullOrEmpty(assinaturas?.SeparadorPecas?.Assinatura);

            // Looks up the romaneio through the shared listing, filtered by the requested number
            // when one is given. The result therefore carries Origem, TipoOrigem and the
            // requesting user for the steps that follow.
            var romaneios = ListaRomaneiosDoContatoParaImpressao(
                new PecRomaneioBaseModel()
                {
                    Empresa = Identificador.Empresa,
                    Revenda = Identificador.Revenda,
                    Contato = Identificador.Contato,
                    Usuario = Identificador.Usuario,
                },
                Identificador.Romaneio);

            // A null list and an empty list both stop here with 412.
            if ((romaneios?.Count ?? 0) == 0)
                throw new BeltaroException("Romaneio não identificado!", httpStatusCode: HttpStatusCode.PreconditionFailed);

            // Only the first row is printed. When the request has no romaneio number, this is
            // whichever romaneio the grouped query returns first.
            var romaneio = romaneios[0];
            
            // atualizaUsuario is the inverse of possuiAssinatura. When signatures are present, the
            // printing user in GER_IMPRESSAO_ROMANEIO is not updated, but GeraArquivoEtiqueta
            // still marks the romaneio as printed.
            var arquivo = GeraArquivoEtiqueta(romaneio, Identificador.Reimpressao, !possuiAssinatura);

            // Decodes only the first entry of the produced content. Convert.FromBase64String
            // throws FormatException if that text is not valid base64.
            byte[] textoBase64 = Convert.FromBase64String(arquivo.ConteudoArquivoBase64[0]);

            // Passes the full list, so each entry becomes its own page. The signature flag and the
            // request go along with it.
            return GerarPDF(arquivo.ConteudoArquivoBase64, possuiAssinatura, assinaturas, textoBase64);

        }

        /// <summary>
        /// Renders each base64 entry of arquivo as plain text on its own PDF page. The signature
        /// table is added after the last entry only.
        /// </summary>
        public byte[] GerarPDF(List<string> arquivo, bool possuiAssinatura, PecRomaneioAssinaturasRequest assinaturas, byte[] textoBase64)
        {
            // A4 page with left, right, top and bottom margins of 20, 10, 10 and 0 points, in the
            // order iTextSharp's Document constructor takes them.
            Document doc = new Document(PageSize.A4, 20f, 10f, 10f, 0f);
            string texto = Encoding.UTF8.GetString(textoBase64);
            using (MemoryStream memoryStream = new MemoryStream())
            {

                // The writer must be attached before Open so that the document is written into
                // memoryStream.
                PdfWriter.GetInstance(doc, memoryStream);
                doc.Open();

                // Courier is a fixed-width family, so runs of spaces in the text line characters
                // up by column.
                Font font = new Font();
                font.SetFamily("Courier");
                font.Size = 10;

                // Pages follow the list order.
                for (int i = 0; i < arquivo.Count; i++)
                {
                    var base64 = arquivo[i];

                    // Each entry is decoded from base64 and read as UTF-8 text into a single
                    // Paragraph. A long entry can therefore run onto further pages before NewPage
                    // is called.
                    doc.Add(new Paragraph(Encoding.UTF8.GetString(Convert.FromBase64String(base64)), font));

                    // i + 1 == arquivo.Count selects the last entry; with three entries the table
                    // follows index 2. GeraAssinaturas can still return null when neither image
                    // converts to a supported type, which is why the result is checked.
                    var tabelaAssinaturas = i + 1 == arquivo.Count && possuiAssinatura ? GeraAssinaturas(assinaturas, font) : null;
                    if (tabelaAssinaturas != null)
                        doc.Add(tabelaAssinaturas);
                    
                    // Calling NewPage after each entry makes the next entry start on a fresh page.
                    doc.NewPage();
                }

                // Close finishes the PDF and, by iTextSharp's default, also closes memoryStream.
                // MemoryStream.ToArray still returns the bytes after the stream is closed.
                doc.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Builds the signature area. It has one column when only one signature image is usable and
        /// two side by side when both are. It returns null when neither image converts, so the
        /// caller must check before adding it.
        /// </summary>
        private PdfPTable GeraAssinaturas(PecRomaneioAssinaturasRequest assinaturas, Font font)
        {
            // Conversion happens before any check. Missing text and an unsupported image type both
            // give null, and the rest of the method treats null as no signature.
            var imgMecanico = ConverteImage(assinaturas?.Mecanico?.Assinatura);
            var imgSeparador = ConverteImage(assinaturas?.SeparadorPecas?.Assinatura);
            
            var columns = 1;

            if (imgMecanico == null && imgSeparador == null)
                return null;

            // With both images the table gets two columns, and a pair is centred. A single
            // signature is aligned to the right edge.
            if (imgMecanico != null && imgSeparador != null)
                columns = 2;

            // A PdfPTable's column count is fixed when it is constructed, so the number of usable
            // signatures must be known before any cell is added.
            var table = new PdfPTable(columns);

            if (columns == 2)
                table.HorizontalAlignment = Element.ALIGN_CENTER;
            else
                table.HorizontalAlignment = Element.ALIGN_RIGHT;

            // unicaAssinatura tells the per-signature builder to pad its row with empty columns,
            // so a lone signature sits at the right.
            bool unicaAssinatura = columns == 1;

            // Both cells are requested every time, and the builder returns null for a missing
            // image. With one signature only one cell is added, which exactly fills the one-column
            // table.
            var cellMecanico = GeraAssinaturas(font, "Mecânico", imgMecanico, assinaturas?.Mecanico?.DataAssinatura, unicaAssinatura);
            var cellSeparador = GeraAssinaturas(font, "Sep. de Peças", imgSeparador, assinaturas?.SeparadorPecas?.DataAssinatura, unicaAssinatura);

            if (cellMecanico != null)
            {
                // With two signatures, each inner table is centred within its half of the row.
                if (!unicaAssinatura)
                    cellMecanico.HorizontalAlignment = Element.ALIGN_CENTER;

                // Wrapping the inner table in a borderless PdfPCell lets it occupy one column of
                // the outer table without grid lines.
                table.AddCell(new PdfPCell(cellMecanico) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_CENTER });
            }

            if (cellSeparador != null)
            {
                if (!unicaAssinatura)
                    cellSeparador.HorizontalAlignment = Element.ALIGN_CENTER;

                table.AddCell(new PdfPCell(cellSeparador) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_CENTER });
            }

            return table;
        }

        /// <summary>
        /// Builds one signature block: the scaled image, then a cell whose top border acts as the
        /// signature line, holding the role text and an optional date. It returns null when no
        /// image was supplied.
        /// </summary>
        private PdfPTable GeraAssinaturas(Font font, string textoFuncao, Image assinatura, DateTime? dataAssinatura, bool assinaturaUnica)
        {
            // A null image means no block, and the caller then skips adding a cell.
            if (assinatura == null)
                return null;

            // ScaleAbsolute sets the image to 80 by 40 points regardless of its aspect ratio. It
            // changes the Image object that was passed in.
            assinatura.ScaleAbsolute(80f, 40f);

            // Three line breaks of blank text leave vertical room above the image block.
            var espacoAssinatura = new Paragraph("\r\n\r\n\r\n", font);
            var funcao = new Paragraph($"Assinatura do {textoFuncao}", font);
            var tabelaAssinatura = new Paragraph();
            var subTextoData = new Paragraph();
            var dataHora = new Paragraph();

            // Without a date, dataHora stays an empty Paragraph and the layout keeps its shape.
            // With a date, it is printed on its own line as day/month/year with 24-hour time.
            if (dataAssinatura != null)
                dataHora = new Paragraph("\r\n" + dataAssinatura.Value.ToString("dd/MM/yyyy HH:mm"), font);

            // The Chunk uses offsets of 0,0 and changeLeading set to true, so the line height
            // grows to the image height instead of following the font's leading.
            var imagemAssinatura = new Chunk(assinatura, 0f, 0f, true);

            // For a single signature the row has three columns: an empty cell spanning two, then
            // the signature cell, which places the block in the right third. For two signatures
            // the row has one column that holds only the block.
            var tableRow = new PdfPTable(assinaturaUnica ? 3 : 1);
            // This one-column inner table stacks the image cell above the role and date cell.
            var innerTableRow = new PdfPTable(1);

            var cellImagem = new PdfPCell();
            var cellLabel = new PdfPCell();
            var cellTableAssinatura = new PdfPCell();
            var cellTableDataHora = new PdfPCell();

            cellImagem.Border = 0;
            // A border value of 1 is iText's top-border flag. Only a line above the role and date
            // is drawn, and it serves as the signature line; the other cells use 0 for no border.
            cellTableDataHora.Border = 1;
            cellTableAssinatura.Border = 0;
            cellTableAssinatura.Colspan = 2;
            cellLabel.Border = 0;

            espacoAssinatura.Alignment = Element.ALIGN_CENTER;
            funcao.Alignment = Element.ALIGN_CENTER;
            dataHora.Alignment = Element.ALIGN_CENTER;

            // The image chunk goes into its own centred Paragraph, so the cell can align it as
            // text.
            tabelaAssinatura.Add(imagemAssinatura);
            tabelaAssinatura.Alignment = Element.ALIGN_CENTER;
            cellImagem.AddElement(tabelaAssinatura);

            cellTableDataHora.AddElement(funcao);
            cellTableDataHora.AddElement(dataHora);

            innerTableRow.AddCell(cellImagem);
            innerTableRow.AddCell(cellTableDataHora);

            // The blank spacing paragraph and the inner table are gathered into one Paragraph, so
            // a single cell holds both.
            subTextoData.Add(espacoAssinatura);
            subTextoData.Add(innerTableRow);

            subTextoData.Alignment = Element.ALIGN_CENTER;

            cellLabel.AddElement(subTextoData);
            cellLabel.HorizontalAlignment = Element.ALIGN_CENTER;
            cellLabel.VerticalAlignment = Element.ALIGN_BOTTOM;

            // The empty spanning cell must be added first. PdfPTable fills cells left to right, so
            // reversing the order would put the signature on the left.
            if (assinaturaUnica)
                tableRow.AddCell(cellTableAssinatura);

            tableRow.AddCell(cellLabel);

            // Right alignment applies to this row table inside its parent cell. In the
            // two-signature case the caller then overrides it to centre.
            tableRow.HorizontalAlignment = Element.ALIGN_RIGHT;

            return tableRow;
        }
        /// <summary>
        /// Produces the print content for one romaneio and records that it was printed. The printer
        /// stored on PEC_ROMANEIO selects the configuration. That configuration's
        /// ImpressoraEtiqueta code and the department's expedition flag then choose the output
        /// format. Both database updates run only after content generation succeeds, so an
        /// exception before them leaves the situation unchanged.
        /// </summary>
        public PecRomaneioArquivoModel GeraArquivoEtiqueta(PecIdentificadorRomaneioModel pecIdentificadorRomaneio, bool reimpressao, bool atualizaUsuario = true)
        {
            // Defaults are no proprietary driver code and a print interval of zero. Only the
            // branches that set these values change them.
            var retorno = new PecRomaneioArquivoModel();
            retorno.CodigoImpressoraDriverProprietario = null;
            retorno.IntervaloImpressao = 0;
            // The result is null when the rows carry no printer or no row matches. Both cases fail
            // immediately below.
            int? impressoraRomaneio = ObtemImpressoraParaRomaneio(pecIdentificadorRomaneio);

            // The message names the romaneio together with company.resale. Status 412 marks the
            // failure as a configuration precondition.
            if (impressoraRomaneio == null)
                throw new BeltaroException($"Não existe impressora configurada para o Romaneio {pecIdentificadorRomaneio.Romaneio} em {pecIdentificadorRomaneio.Empresa}.{pecIdentificadorRomaneio.Revenda}", httpStatusCode: System.Net.HttpStatusCode.PreconditionFailed);

            // The printer number read from the rows drives the configuration lookup, not any
            // printer set on the identifier.
            GerImpressoraModel configuracaoImpressora = GerImpressoraModulo.GetGerImpressoraParaRomaneio(pecIdentificadorRomaneio.Empresa, pecIdentificadorRomaneio.Revenda, impressoraRomaneio.Value);
            // ObtemDadosParaImpressao throws when it finds no header row, so dadosRomaneio is
            // non-null after this call.
            PecDadosRomaneioModel dadosRomaneio = ObtemDadosParaImpressao(pecIdentificadorRomaneio);
            // Items come back sorted by primary location, and both the report and the labels keep
            // that order.
            List<PecItensRomaneioModel> itensRomaneio = ObtemItensParaImpressao(pecIdentificadorRomaneio);

            // The text report is used when the contact's department is not an expedition
            // department, or when the printer's label code is 'N'. Only expedition departments on
            // label printers reach the Zebra and Bematech branches.
            if (!GerDepartamentoModulo.DepartamentoTipoExpedicao(pecIdentificadorRomaneio.Empresa, pecIdentificadorRomaneio.Revenda, dadosRomaneio.Departamento) || configuracaoImpressora.ImpressoraEtiqueta == 'N')
            {
                // RelatorioRomaneioModulo returns the report as a list of strings, which go
                // straight into ConteudoArquivoBase64. GeraArquivoPDF later decodes every entry
                // from base64.
                List<string> retorna = new RelatorioRomaneioModulo().GeraRomaneio(pecIdentificadorRomaneio, dadosRomaneio, itensRomaneio, reimpressao);

                retorno.ConteudoArquivoBase64 = retorna;
                // The file name pads the romaneio number to six digits, so romaneio 4521 becomes
                // ./arquivos/r004521.for. Numbers with more digits print in full.
                retorno.NomeArquivo = "./arquivos/" + ("r" + pecIdentificadorRomaneio.Romaneio.ToString("000000") + ".for");
                // Every '$' in the configured print command is replaced with that file name. A
                // null command leaves ComandoDeImpressao null.
                retorno.ComandoDeImpressao = configuracaoImpressora.Comando?.Replace("$", retorno.NomeArquivo);
                // Only the text-report branch reads an interval from PecParametroModulo. The label
                // branches keep the default of 0.
                retorno.IntervaloImpressao = PecParametroModulo.IntervaloImpressao(pecIdentificadorRomaneio.Empresa, pecIdentificadorRomaneio.Revenda);
            }

            else if (configuracaoImpressora.ImpressoraEtiqueta == 'Z' || configuracaoImpressora.ImpressoraEtiqueta == 'H')
            {
                // Codes 'Z' and 'H' both go through ImprimeZebra, which varies the layout by the
                // same code. Its single string is UTF-8 encoded and base64-wrapped into a
                // one-entry list.
                string retorna = ImprimeZebra(dadosRomaneio, itensRomaneio, configuracaoImpressora, reimpressao);
                retorno.ConteudoArquivoBase64 = new List<string> { Convert.ToBase64String(Encoding.UTF8.GetBytes(retorna)) };
                retorno.NomeArquivo = "./arquivos/" + ("r" + pecIdentificadorRomaneio.Romaneio.ToString("000000") + ".for");
                retorno.ComandoDeImpressao = configuracaoImpressora.Comando?.Replace("$", retorno.NomeArquivo);
            }
            else if (configuracaoImpressora.ImpressoraEtiqueta == 'B')
            {
                // The Bematech branch adds '_Bematech' to the file name and sets no print command.
                // Instead it exposes the printer number as CodigoImpressoraDriverProprietario.
                string retorna = PecImprimeBematechModulo.ImprimeBematech(dadosRomaneio, itensRomaneio, configuracaoImpressora, reimpressao);
                retorno.ConteudoArquivoBase64 = new List<string> { Convert.ToBase64String(Encoding.UTF8.GetBytes(retorna)) };
                retorno.NomeArquivo = "./arquivos/" + ("r" + pecIdentificadorRomaneio.Romaneio.ToString("000000") + "_Bematech.for");
                retorno.CodigoImpressoraDriverProprietario = impressoraRomaneio.Value;
            }
            else
            {
                // Any other label code is rejected with 412, naming the romaneio and the code.
                throw new BeltaroException($"Impressora para o Romaneio {pecIdentificadorRomaneio.Romaneio}/{configuracaoImpressora.ImpressoraEtiqueta} em {pecIdentificadorRomaneio.Empresa}.{pecIdentificadorRomaneio.Revenda} não é compatível com MelveLin", httpStatusCode: HttpStatusCode.PreconditionFailed);
            }

            // The printing user in GER_IMPRESSAO_ROMANEIO is set only when requested.
            // GeraArquivoPDF turns this off when signatures are supplied.
            if (atualizaUsuario)
                AtualizaGerImpressaoRomaneio(pecIdentificadorRomaneio);
            
            // Every branch that returns reaches this line, so a generated print marks the romaneio
            // as 'I', including reprints.
            AtualizaSituacaoRomaneioImpresso(pecIdentificadorRomaneio);

            return retorno;
        }

        /// <summary>
        /// Writes the requesting user into the print request row that matches company, resale,
        /// romaneio and TIPO_ROMANEIO. The affected-row count is not checked, so a missing request
        /// row changes nothing and raises nothing.
        /// </summary>
        private void AtualizaGerImpressaoRomaneio(PecIdentificadorRomaneioModel pecIdentificadorRomaneio)
        {
            // TipoOrigem on the identifier is PR.TIPO from the listing query. Usuario is the value
            // that query echoed back.
            var cmdText = @"UPDATE GER_IMPRESSAO_ROMANEIO SET
					USUARIO_IMPRESSAO = :Usuario 
                    WHERE EMPRESA = :Empresa and REVENDA = :Revenda 
                    and ROMANEIO = :Romaneio and TIPO_ROMANEIO = :TipoOrigem";

            DbContext.Execute(cmdText, pecIdentificadorRomaneio);
        }

        private void AtualizaSituacaoRomaneioImpresso(PecIdentificadorRomaneioModel pecIdentificadorRomaneio)
        {
            // The statement has no contact or item filter, so every line with that romaneio number
            // in the company and resale becomes 'I'.
            var cmdText = @"UPDATE PEC_ROMANEIO SET SITUACAO = 'I' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ROMANEIO = :Romaneio";
            
            DbContext.Execute(cmdText, pecIdentificadorRomaneio);
        }

        /// <summary>
        /// Builds ZPL text for label printers. It writes one header block with a barcode and
        /// totals, then item labels: one per item for 'H', two items per label for 'Z'. Template
        /// placeholders written as (NAME) are filled with plain String.Replace calls.
        /// </summary>
        private string ImprimeZebra(PecDadosRomaneioModel dadosRomaneio, List<PecItensRomaneioModel> itensRomaneio, GerImpressoraModel configuracaoImpressora, bool reimpressao)
        {
            // CRLF is built from the two control characters. It ends the header block, each item
            // block and the closing command.
            const char lf = (char)10;
            const char cr = (char)13;
            string CRLF = cr + "" + lf;

            // The setup string sent first differs by printer code. 'Z' gets one string, and the
            // only other code that reaches this method, 'H', gets the other.
            string etiqueta = configuracaoImpressora.ImpressoraEtiqueta == 'Z' ? "^XA~TA0~JSN^LT0^MMT^MNW^MTT^PON^PMN^LH0,0^JMA^PR4,4^MD0^JUS^LRN^CI0^XZ" + ((char)10) :
                              "" + (char)16 + "CT~~CD,~CC^~CT~ ^XA~TA000~JSN^LT0^MNW^MTT^PON^PMN^LH0,0^JMA^PR2,2~SD15^JUS^LRN^CI0^XZ" + ((char)10);

            // An extra setup format that is inserted once before a chosen item label. This happens
            // only when the printer is not 'H' and its ComandoCorte is 'S'. The position comes
            // from limiteImpressaoCorteParcial.
            string corteParcial = "^XA~TA0~JSN^LT0^MMC^MNW^MTT^PON^PMN^LH0,0^JMA^PR4,4^MD0^JUS^LRN^CI0^XZ" + ((char)10);

            // Header template for 'Z' printers. It is a single ^XA…^XZ format with placeholders
            // for contact, romaneio, barcode, department, carrier, item count and type.
            string inicioEtiquetaZebraLinha = "^XA^LL0200" + (char)10 +
                                              "^PW663" + (char)10 +
                                              "^FO,33^FS" + (char)10 +
                                              "^FT568,85^A0I,28,28^FH\\^FD(COD_CONTATO)^FS" + (char)10 +
                                              "^FO,34^FS" + (char)10 +
                                              "^FT568,38^A0I,28,28^FH\\^FD(NRO_ROMANEIO)^FS" + (char)10 +
                                              "^BY1,3,52^FT650,133^BCI,,N,N" + (char)10 +
                                              "^FD>:(COD_BARRA)^FS" + (char)10 +
                                              "^FO,37^FS" + (char)10 +
                                              "^FT381,36^A0R,30,24^FH\\^FDDEPTO: (ABR_DPTO)^FS" + (char)10 +
                                              "^FO,21^FS" + (char)10 +
                                              "^FT650,89^A0I,17,16^FH\\^FDContato:^FS" + (char)10 +
                                              "^FO,21^FS" + (char)10 +
                                              "^FT650,43^A0I,17,16^FH\\^FDRomaneio:^FS" + (char)10 +
                                              "^FO26,42^GB107,28,28^FS" + (char)10 +
                                              "^FT133,42^A0I,23,36^FR^FH\\^FD (COD_CONTATO) ^FS" + (char)10 +
                                              "^FO,31^FS" + (char)10 +
                                              "^FT307,92^A0I,25,16^FH\\^FDTransp: (NOME_TRANSP)^FS" + (char)10 +
                                              "^FO,31^FS" + (char)10 +
                                              "^FT307,129^A0I,25,21^FH\\^FDQt Itens: (QTD_ITEM)^FS" + (char)10 +
                                              "^FO,34^FS" + (char)10 +
                                              "^FT307,167^A0I,28,24^FH\\^FDN.Rom.: (NRO_ROMANEIO)^FS" + (char)10 +
                                              "^FO158,37^GB149,28,28^FS" + (char)10 +
                                              "^FT307,42^A0I,23,31^FR^FH\\^FD (TIPO_ROMANEIO)^FS" + (char)10 +
                                              "^PQ1,0,1,Y^XZ" + (char)10;

            // Header template for 'H' printers. It holds two separate ^XA…^XZ formats, so the
            // header spans two labels. Barcode and department are on the first label; carrier,
            // count and type are on the second.
            string inicioEtiquetaZebra = "^XA" + (char)10 +
                                         "^MMT" + (char)10 +
                                         "^PW799" + (char)10 +
                                         "^LL0400" + (char)10 +
                                         "^LS0" + (char)10 +
                                         "^BY3,3,91^FT17,126^BCN,,N,N" + (char)10 +
                                         "^FD>:(COD_BARRA)^FS" + (char)10 +
                                         "^FT18,218^A0N,34,33^FH\\^FDContato:   (COD_CONTATO)^FS" + (char)10 +
                                         "^FT19,278^A0N,35,28^FH\\^FDRomaneio:  (NRO_ROMANEIO)^FS" + (char)10 +
                                         "^FT19,331^A0N,29,28^FH\\^FDDEPTO: (ABR_DPTO)^FS" + (char)10 +
                                         "^PQ1,0,1,Y^XZ" + (char)10 +
                                         "^XA" + (char)10 +
                                         "^MMT" + (char)10 +
                                         "^PW799" + (char)10 +
                                         "^LL0400" + (char)10 +
                                         "^LS0" + (char)10 +
                                         "^FT39,224^A0N,29,28^FH\\^FDTransp: (NOME_TRANSP)^FS" + (char)10 +
                                         "^FT39,157^A0N,34,33^FH\\^FDQt Itens: (QTD_ITEM)^FS" + (char)10 +
                                         "^FT39,84^A0N,35,28^FH\\^FDRomaneio:  (NRO_ROMANEIO)^FS" + (char)10 +
                                         "^FT454,304^A0N,28,28^FH\\^FD(COD_CONTATO)^FS" + (char)10 +
                                         "^FT41,306^A0N,28,28^FH\\^FD(TIPO_ROMANEIO)^FS" + (char)10 +
                                         "^LRY^FO37,270^GB321,0,48^FS^LRN" + (char)10 +
                                         "^LRY^FO451,271^GB276,0,45^FS^LRN" + (char)10 +
                                         "^PQ1,0,1,Y^XZ" + (char)10;

            string inicioEtiqueta = configuracaoImpressora.ImpressoraEtiqueta == 'Z' ? inicioEtiquetaZebraLinha : inicioEtiquetaZebra;

            // First-half item template for 'Z' labels. It opens a new format with ^XA but does not
            // close it, because a second item may follow on the same label.
            string etiquetaItemLinha = "^XA^LL0200" + (char)10 +
                                       "^PW663" + (char)10 +
                                       "^FO372,34^GB117,28,28^FS" + (char)10 +
                                       "^FT489,40^A0I,23,38^FR^FH\\^FD (COD_CONTATO)^FS" + ((char)10) +
                                       "^FO,46^FS" + ((char)10) +
                                       "^FT651,80^A0I,37,24^FH\\^FD(CODIGO_ITEM)^FS" + (char)10 +
                                       "^FO,34^FS" + (char)10 +
                                       "^FT651,35^A0I,28,28^FH\\^FDQTD^FS" + (char)10 +
                                       "^FO,34^FS" + (char)10 +
                                       "^FT581,35^A0I,28,28^FH\\^FD(QUANTIDADE_ITEM)^FS" + (char)10 +
                                       "^FO,34^FS" + (char)10 +
                                       "^FT651,135^A0I,28,28^FH\\^FD(LOCACAO_ALT)^FS" + (char)10 +
                                       "^FO,34^FS" + (char)10 +
                                       "^FT651,175^A0I,28,28^FH\\^FD(LOCACAO_PRI)^FS" + (char)10 +
                                       "^FO,42^FS" + (char)10 +
                                       "^FT439,169^A0I,34,21^FH\\^FD(NRO_ITEM)/(QTD_ITEM_ETIQ)^FS" + (char)10;

            // Second-half item template. It holds the same fields at other x positions and has no
            // ^XA, so it continues the format opened by the preceding odd-numbered item.
            string etiquetaItem2Linha = "^FO28,34^GB117,28,28^FS" + (char)10 +
                                        "^FT145,40^A0I,23,38^FR^FH\\^FD (COD_CONTATO)^FS" + (char)10 +
                                        "^FO,46^FS" + (char)10 +
                                        "^FT307,80^A0I,37,24^FH\\^FD(CODIGO_ITEM)^FS" + (char)10 +
                                        "^FO,34^FS" + (char)10 +
                                        "^FT307,35^A0I,28,28^FH\\^FDQTD^FS" + (char)10 +
                                        "^FO,34^FS" + (char)10 +
                                        "^FT237,35^A0I,28,28^FH\\^FD(QUANTIDADE_ITEM)^FS" + (char)10 +
                                        "^FO,34^FS" + (char)10 +
                                        "^FT307,135^A0I,28,28^FH\\^FD(LOCACAO_ALT)^FS" + (char)10 +
                                        "^FO,34^FS" + (char)10 +
                                        "^FT307,175^A0I,28,28^FH\\^FD(LOCACAO_PRI)^FS" + (char)10 +
                                        "^FO,42^FS" + (char)10 +
                                        "^FT95,169^A0I,34,21^FH\\^FD(NRO_ITEM)/(QTD_ITEM_ETIQ)^FS" + (char)10;

            // Item template for 'H' printers: a full label per item, without the closing command.
            // finalEstiqueta is appended after every 'H' item.
            string etiquetaItemZebra = "^XA" + (char)10 +
                                       "^MMT" + (char)10 +
                                       "^PW799" + (char)10 +
                                       "^LL0400" + (char)10 +
                                       "^LS0" + (char)10 +                                       
                                       "^FT455,341^A0N,28,31^FH\\^FD(COD_CONTATO)^FS" + (char)10 +
                                       "^FT57,263^A0N,35,40^FH\\^FDCod. do Item: (CODIGO_ITEM)^FS" + (char)10 +
                                       "^FT55,340^A0N,33,28^FH\\^FDQTD: (QUANTIDADE_ITEM)^FS" + (char)10 +
                                       "^FT57,186^A0N,37,28^FH\\^FDLoca\\87\\C6o Alternativa: (LOCACAO_ALT)^FS" + (char)10 +
                                       "^FT58,114^A0N,36,28^FH\\^FDLoca\\87\\C6o Prim\\A0ria: (LOCACAO_PRI)^FS" + (char)10 +
                                       "^FT418,58^A0N,28,28^FH\\^FD(NRO_ITEM)/(QTD_ITEM_ETIQ)^FS" + (char)10 +
                                       "^LRY^FO442,310^GB339,0,38^FS^LRN" + (char)10;

            // Closing command shared by all item labels. It ends the format that the item
            // templates open.
            string finalEstiqueta = "^PQ1,0,1,Y^XZ" + CRLF;

            // The barcode value is the contact and the romaneio, each padded to nine digits and
            // concatenated: contact 1234 with romaneio 56 gives 000001234000000056.
            string textoImpressaoZebra = inicioEtiqueta;
            // qtdItens feeds both the header total, padded to four digits (7 becomes 0007), and
            // each item's n/total marker, padded to three digits (item 3 of 7 prints 003/007).
            int qtdItens = itensRomaneio.Count;

            //Inicio da etiqueta
            textoImpressaoZebra = textoImpressaoZebra.Replace("(COD_BARRA)", dadosRomaneio.Contato.ToString("000000000") + dadosRomaneio.Romaneio.ToString("000000000"));
            textoImpressaoZebra = textoImpressaoZebra.Replace("(COD_CONTATO)", dadosRomaneio.Contato.ToString());
            // Carrier and department abbreviation are filled only by the non-'O' query in
            // ObtemDadosParaImpressao. For other origins they arrive null and are replaced with
            // empty text.
            textoImpressaoZebra = textoImpressaoZebra.Replace("(NOME_TRANSP)", string.IsNullOrEmpty(dadosRomaneio.NomeTransportadora) ? "" : dadosRomaneio.NomeTransportadora);
            textoImpressaoZebra = textoImpressaoZebra.Replace("(ABR_DPTO)", string.IsNullOrEmpty(dadosRomaneio.NomeAbreviadoDepartamento) ? "" : dadosRomaneio.NomeAbreviadoDepartamento);
            textoImpressaoZebra = textoImpressaoZebra.Replace("(QTD_ITEM)", qtdItens.ToString("0000"));
            // Format "0" prints the romaneio number without padding, unlike the barcode.
            textoImpressaoZebra = textoImpressaoZebra.Replace("(NRO_ROMANEIO)", dadosRomaneio.Romaneio.ToString("0"));
            
            string tipoRomaneioTexto = "";

            // Direction 'R' selects the withdrawal text, and every other direction selects the
            // return text. A reprint adds the reissue word in front of either. These texts use the
            // same hex-escape notation as the templates.
            if (dadosRomaneio.TipoTransacaoRomaneio == 'R')
                tipoRomaneioTexto = reimpressao ? "Reemiss\\C6o Retirada" : "Retirada";
            else 
                tipoRomaneioTexto = reimpressao ? "Reemiss\\C6o Devolu\\87\\C6o" : "Devolu\\87\\C6o";
            
            textoImpressaoZebra = textoImpressaoZebra.Replace("(TIPO_ROMANEIO)", tipoRomaneioTexto);
            
            // The printer setup string goes before the header, and a CRLF goes after it. Item
            // labels are appended after that.
            textoImpressaoZebra = etiqueta + textoImpressaoZebra + CRLF;


            // primeiro flips on every item, so it is true for items 1, 3 and 5 and false for 2, 4
            // and 6. j is the 1-based item number.
            bool primeiro = false;
            int j = 0;
            // This is the position of the item before which the cut format is inserted: qtdItens
            // minus 1 plus qtdItens mod 2. For 4 items it is 3, the start of the last pair; for 5
            // items it is 5, the last lone item; for 1 item it is 1.
            int limiteImpressaoCorteParcial = (qtdItens - 1 + (qtdItens % 2));

            //Codigo de itens
            foreach (var item in itensRomaneio)
            {
                primeiro = !primeiro;
                j++;

                // 'H' uses its one-item template every time. 'Z' alternates between the opening
                // and the continuing half template according to primeiro.
                string etiquetaLinha = configuracaoImpressora.ImpressoraEtiqueta == 'H' ? etiquetaItemZebra : (primeiro ? etiquetaItemLinha : etiquetaItem2Linha);

                // Trailing spaces are removed from ItemEdicao. A null location makes
                // String.Replace remove the placeholder, which leaves the field empty.
                etiquetaLinha = etiquetaLinha.Replace("(CODIGO_ITEM)", item.ItemEdicao.TrimEnd());
                etiquetaLinha = etiquetaLinha.Replace("(QUANTIDADE_ITEM)", item.Quantidade.ToString());
                etiquetaLinha = etiquetaLinha.Replace("(LOCACAO_ALT)", item.LocacaoAlternativa);
                etiquetaLinha = etiquetaLinha.Replace("(LOCACAO_PRI)", item.Locacao);
                etiquetaLinha = etiquetaLinha.Replace("(COD_CONTATO)", item.Contato.ToString());
                // The item marker uses the running position j, so label numbers follow the
                // location order set by ObtemItensParaImpressao.
                etiquetaLinha = etiquetaLinha.Replace("(NRO_ITEM)", j.ToString("000"));
                etiquetaLinha = etiquetaLinha.Replace("(QTD_ITEM_ETIQ)", qtdItens.ToString("000"));
                
                etiquetaLinha = etiquetaLinha + CRLF;

                // The cut format goes before the item's label. For 'Z' with cutting enabled, it
                // therefore precedes the label holding the last pair or the last lone item.
                if (configuracaoImpressora.ImpressoraEtiqueta != 'H' && j == limiteImpressaoCorteParcial && configuracaoImpressora.ComandoCorte == 'S')
                    textoImpressaoZebra = textoImpressaoZebra + corteParcial + CRLF;
                
                textoImpressaoZebra = textoImpressaoZebra + etiquetaLinha;

                // A format is closed after every 'H' item, and after each even-numbered 'Z' item,
                // where a pair is complete.
                if (configuracaoImpressora.ImpressoraEtiqueta == 'H' || (primeiro == false))
                    textoImpressaoZebra = textoImpressaoZebra + finalEstiqueta;
                
            }

            // With an odd number of items on 'Z', the last item leaves its format open and
            // primeiro is still true. One closing command is added here; with 3 items, this is
            // what closes the third label.
            if (configuracaoImpressora.ImpressoraEtiqueta != 'H' && primeiro)
                textoImpressaoZebra = textoImpressaoZebra + finalEstiqueta;

            return textoImpressaoZebra;
        }

        /// <summary>
        /// ObtemDadosParaImpressao
        /// </summary>
        /// <param name="pecIdentificadorRomaneio">Identificador de romaneio para impressao.</param>
        public PecDadosRomaneioModel ObtemDadosParaImpressao(PecIdentificadorRomaneioModel pecIdentificadorRomaneio)
        {
            // The shared column list ends with a comma, so whichever branch follows must start
            // with a column. The leading subqueries and the CLI columns depend on the aliases ate,
            // CAC and CLI, and both branches define them in their FROM clauses.
            string cmdText = @"SELECT
					PR.EMPRESA Empresa,
                    (select CLI.NOME from FAT_CLIENTE CLI, CAC_CONTATO CAC where CLI.CLIENTE = CAC.CLIENTE and CAC.EMPRESA = PR.EMPRESA and CAC.REVENDA = PR.REVENDA and CAC.CONTATO = PR.CONTATO) Nome,
                    (select CLIENTE from CAC_CONTATO where EMPRESA = PR.EMPRESA and REVENDA = PR.REVENDA and CONTATO = PR.CONTATO) Cliente,
                    (select FAV.NOME FROM FAT_VENDEDOR FAV WHERE FAV.EMPRESA = ate.EMPRESA AND FAV.REVENDA = ate.REVENDA AND FAV.VENDEDOR = ate.Vendedor) NomeVendedor,
					PR.REVENDA Revenda,
                    PR.CONTATO Contato,
                    PR.ROMANEIO Romaneio,
                    PR.IMPRESSORA Impressora, 
                    CAC.DEPARTAMENTO Departamento,
                    VEND.NOME Requisitante,
					PR.OBSERVACAO Observacao, 
                    CLI.BAIRRO_ENTREGA BairroEntrega,
                    CLI.LOGRADOURO_ENTREGA LogradouroEntrega,
                    CLI.COMPLEMENTO_ENTREGA ComplementoEntrega,
                    CLI.MUNICIPIO_ENTREGA MunicipioEntrega,
                    CLI.UF_ENTREGA UFEntrega,";


            // Origin 'O' selects the workshop variant, which joins the OS part line, the OS, the
            // mechanic, the category and the vehicle model.
            if (pecIdentificadorRomaneio.Origem == 'O')
            {
                // These inner joins require a matching OS part line, OS, mechanic, category and
                // vehicle model. The model join also reads ATE.EMPRESA, so it needs an attendance
                // row as well. If any of these is missing, no row is returned and the method
                // throws. An ORDEM_IMPRESSAO of null or 0 is reported as 1.
                cmdText += @" PR.DIRECAO TipoTransacaoRomaneio,
					PR.DTA_REQUISICAO DtaRequisicao,
					MEC.NOME Mecanico,
                    ATE.PLACA PlacaCliente,
                    ATE.ANO_MODELO AnoModelo,
                    ATE.ANO_FABRICACAO AnoFabricacao,
                    ATE.CHASSI Chassi,
                    OFS.COR Cor,
                    VMO.MODELO ModeloVeiculo,
                    VMO.DES_MODELO DescricaoModeloVeiculo,
                    OS.NRO_OS NumeroOS,
	                OS.COR_PRISMA CorPrisma,
	                OS.NRO_PRISMA NumeroPrisma,
                    OS.OBSERVACAO DescricaoDiagnostico,
                    POS.TIPO_SERVICO TipoServico,
                    CAT.DES_CATEGORIA DescricaoCategoria, 
					CASE COALESCE(PR.ORDEM_IMPRESSAO, 0) WHEN 0 THEN 1 ELSE PR.ORDEM_IMPRESSAO END OrdemImpressao
					FROM PEC_ROMANEIO PR						
					INNER JOIN CAC_CONTATO CAC ON PR.EMPRESA = CAC.EMPRESA AND PR.REVENDA = CAC.REVENDA AND PR.CONTATO = CAC.CONTATO
					INNER JOIN OFI_PECA_OS POS on(POS.EMPRESA = PR.EMPRESA and POS.REVENDA = PR.REVENDA and POS.NRO_OS = PR.NRO_OS and POS.NRO_LANCAMENTO = PR.NRO_LANCAMENTO)
                    INNER JOIN OFI_ORDEM_SERVICO OS ON(OS.EMPRESA = POS.EMPRESA	and OS.REVENDA = POS.REVENDA and OS.NRO_OS = POS.NRO_OS)
					INNER JOIN OFI_MECANICO MEC on(MEC.EMPRESA  = POS.EMPRESA and MEC.REVENDA  = POS.REVENDA and MEC.MECANICO = POS.MECANICO)
                    INNER JOIN OFI_CATEGORIA_OS CAT on(CAT.EMPRESA  = OS.EMPRESA and CAT.REVENDA  = OS.REVENDA and CAT.CATEGORIA_OS = OS.CATEGORIA_OS)
                    INNER JOIN FAT_CLIENTE CLI ON (CAC.CLIENTE = CLI.CLIENTE)
                    LEFT OUTER JOIN OFI_ATENDIMENTO ATE ON (CAC.EMPRESA = ATE.EMPRESA and CAC.REVENDA = ATE.REVENDA and CAC.CONTATO = ATE.CONTATO)
                    LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.PLACA = ATE.PLACA)
                    INNER JOIN VEI_MODELO VMO ON(VMO.EMPRESA = ATE.EMPRESA AND VMO.MODELO = COALESCE(ATE.MODELO, OFS.MODELO))
					LEFT OUTER JOIN FAT_VENDEDOR VEND ON PR.EMPRESA = VEND.EMPRESA AND PR.REVENDA = VEND.REVENDA AND PR.SOLICITANTE = VEND.USUARIO
					WHERE PR.EMPRESA = :Empresa AND PR.REVENDA = :Revenda AND PR.ROMANEIO = :Romaneio ";
            }
            else
            {
             // Non-workshop variant. It adds the entry invoice number, the department abbreviation
             // and the carrier name, and the last two are used by the Zebra header. All joins are
             // outer except FAT_CLIENTE, so a row needs only the contact and its client.
             cmdText += @" PR.NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
					PR.DIRECAO TipoTransacaoRomaneio,
					PR.DTA_REQUISICAO DtaRequisicao,
					DEP.NOME_ABREV NomeAbreviadoDepartamento,
                    ATE.PLACA PlacaCliente,
                    ATE.MODELO ModeloVeiculo,
                    ATE.ANO_MODELO AnoModelo,
                    ATE.ANO_FABRICACAO AnoFabricacao,
                    ATE.CHASSI Chassi,
					CASE COALESCE(PR.ORDEM_IMPRESSAO, 0) WHEN 0 THEN 1 ELSE PR.ORDEM_IMPRESSAO END OrdemImpressao,
					(SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = DAD.TRANSPORTADOR) NomeTransportadora
					FROM PEC_ROMANEIO PR
					INNER JOIN CAC_CONTATO CAC ON PR.EMPRESA = CAC.EMPRESA AND PR.REVENDA = CAC.REVENDA AND PR.CONTATO = CAC.CONTATO
					LEFT OUTER JOIN GER_DEPARTAMENTO DEP ON (CAC.EMPRESA = DEP.EMPRESA AND CAC.REVENDA = DEP.REVENDA AND CAC.DEPARTAMENTO = DEP.DEPARTAMENTO)
					LEFT OUTER JOIN FAT_DADO_ADICIONAL DAD ON (CAC.EMPRESA = DAD.EMPRESA AND CAC.REVENDA = DAD.REVENDA AND CAC.CONTATO = DAD.CONTATO)
					LEFT OUTER JOIN FAT_VENDEDOR VEND ON PR.EMPRESA = VEND.EMPRESA AND PR.REVENDA = VEND.REVENDA AND PR.SOLICITANTE = VEND.USUARIO
                    LEFT OUTER JOIN OFI_ATENDIMENTO ATE ON (CAC.EMPRESA = ATE.EMPRESA and CAC.REVENDA = ATE.REVENDA and CAC.CONTATO = ATE.CONTATO)
                    INNER JOIN FAT_CLIENTE CLI ON (CAC.CLIENTE = CLI.CLIENTE)
					WHERE PR.EMPRESA = :Empresa AND PR.REVENDA = :Revenda AND PR.ROMANEIO = :Romaneio ";

            }
            // Both variants filter by company, resale and romaneio only, so several item lines can
            // match. The result is mapped into a single model.
            PecDadosRomaneioModel retorno = DbContext.Obter<PecDadosRomaneioModel>(cmdText, pecIdentificadorRomaneio);

            // When no row is found, error 2028 is raised with status 412. string.Format with an
            // empty argument array returns the text unchanged.
            if (retorno == null)
                throw new BeltaroException(string.Format("[Erro 2028] Não foram encontrados dados para impressão do formulário. Não é possível realizar a impressão.", Array.Empty<string>()), (StackTrace)null, HttpStatusCode.PreconditionFailed, "", null);

            return retorno;
        }

        /// <summary>
        /// Returns the origin code of the contact linked to the romaneio. DISTINCT reduces the
        /// per-item rows to one value when they share a contact.
        /// </summary>
        public char BuscaOrigem(int empresa, int revenda, long romaneio)
        {
            // Uses an implicit join through the WHERE clause, matching the romaneio's contact to
            // CAC_CONTATO within the same company and resale.
            string cmdText = @"select distinct CAC.ORIGEM from CAC_CONTATO CAC, PEC_ROMANEIO ROM where ROM.EMPRESA = :empresa and ROM.REVENDA = :revenda 
						and ROM.ROMANEIO = :romaneio and ROM.CONTATO = CAC.CONTATO and ROM.EMPRESA = CAC.EMPRESA and ROM.REVENDA = CAC.REVENDA";

            return DbContext.ObterScalar<char>(cmdText, new { empresa, revenda, romaneio });
        }

        /// <summary>
        /// ObtemItensParaImpressao
        /// </summary>
        /// <param name="pecIdentificadorRomaneio">Identificador de romaneio para impressao.</param>
        public List<PecItensRomaneioModel> ObtemItensParaImpressao(PecIdentificadorRomaneioModel pecIdentificadorRomaneio, DbTransaction dbTransaction = null)
        {
            // Item query for printing, assembled in three parts. First comes a shared column list
            // ending in a comma, then origin-specific price and discount columns, then the FROM
            // clause, with extra joins only for origin 'O'.
            string cmdText = @"select
                        EST.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                        EST.ITEM_ESTOQUE CodigoEstoque,
                        EST.ITEM_EDICAO ItemEdicao,
                        EST.ITEM_ESTOQUE_PUB ItemEstoquePub,
                        EST.UNIDADE_MEDIDA UnidadeMedida,
                        EST.PESO_ITEM PesoUnitario,
                        ROM.QUANTIDADE Quantidade,
                        ROM.CONTATO Contato,
                        ROM.TIPO_ATENDIMENTO TipoAtendimento,
                        ROM.NUMERO_VOLUME NumeroVolume,
                        REV.LOCACAO_ZONA Zona,
                        REV.LOCACAO_RUA Rua,
                        REV.LOCACAO_ESTANTE Estante,
                        REV.LOCACAO_PRATELEIRA Prateleira,
                        REV.LOCACAO_NUMERO Numero,
                        REV.LOCACAO_ZONA_A ZonaAlternativa,
                        REV.LOCACAO_RUA_A RuaAlternativa,
                        REV.LOCACAO_ESTANTE_A EstanteAlternativa,
                        REV.LOCACAO_PRATELEIRA_A PrateleiraAlternativa,
                        REV.LOCACAO_NUMERO_A NumeroAlternativo,
                        GM.NOME_MARCA Marca,";

            if (pecIdentificadorRomaneio.Origem == 'O')
            {
                // Workshop items take price, discount, mechanic and request number from the OS
                // part line.
                cmdText += @" POS.TIPO_SERVICO TipoServico,
			             POS.VAL_DESCONTO ValorDesconto,
						 MEC.NOME Mecanico,
                         POS.VAL_UNITARIO ValorUnitario,
                         POS.NRO_SOLICITACAO NroSolicitacao
                         ";
            }
            else
            {
                // For counter items, the price comes from PEC_PECA_BALCAO. The CASE counts rows
                // with a non-null price for this contact, item and romaneio. When the count is
                // one, that price is used; otherwise the lookup is narrowed to the row whose ORDEM
                // equals the line's NRO_LANCAMENTO. For example, two counter lines for one item
                // give a count of 2, so each romaneio line takes the price of its own order
                // number. The discount follows the same pattern.
                cmdText += @"case (
                    SELECT
                    DISTINCT count(PPB.VAL_UNITARIO)
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO)
                    when 1 then (
                    SELECT
                    DISTINCT PPB.VAL_UNITARIO
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO)
                    else (
                    SELECT
                    DISTINCT PPB.VAL_UNITARIO
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO
                    and PPB.ORDEM = ROM.NRO_LANCAMENTO)
                    end ValorUnitario,
                    case (
                    SELECT
                    DISTINCT count(PPB.VAL_DESCONTO)
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO)
                    when 1 then (
                    SELECT
                    DISTINCT PPB.VAL_DESCONTO
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO)
                    else (
                    SELECT
                    DISTINCT PPB.VAL_DESCONTO
                    FROM
                    PEC_PECA_BALCAO PPB
                    WHERE
                    PPB.EMPRESA = ROM.EMPRESA
                    and PPB.REVENDA = ROM.REVENDA
                    and PPB.ATENDE_BALCAO = ROM.CONTATO
                    and PPB.ITEM_ESTOQUE = ROM.ITEM_ESTOQUE
                    and PPB.NRO_ROMANEIO = ROM.ROMANEIO
                    and PPB.ORDEM = ROM.NRO_LANCAMENTO)
                    end ValorDesconto ";
            }
            // Each item needs matching stock, resale and brand rows. An item missing any of them
            // is left out of the list, and so out of the report and the labels.
            cmdText += @" from
                    PEC_ROMANEIO ROM
                    inner join PEC_ITEM_ESTOQUE EST on
                    (ROM.EMPRESA = EST.EMPRESA
                    and ROM.ITEM_ESTOQUE = EST.ITEM_ESTOQUE )
                    inner join PEC_ITEM_REVENDA REV ON
                    (ROM.EMPRESA = REV.EMPRESA
                    and ROM.REVENDA = REV.REVENDA
                    and ROM.ITEM_ESTOQUE = REV.ITEM_ESTOQUE)
                    INNER JOIN GER_MARCA GM ON (EST.MARCA = GM.MARCA)";
            // The OS part and mechanic joins supply the POS and MEC columns chosen above for
            // origin 'O', so the two origin checks must stay in step.
            if (pecIdentificadorRomaneio.Origem == 'O')
            {
                cmdText += @" INNER JOIN OFI_PECA_OS POS on(POS.EMPRESA = ROM.EMPRESA and POS.REVENDA = ROM.REVENDA and POS.NRO_OS = ROM.NRO_OS and POS.NRO_LANCAMENTO = ROM.NRO_LANCAMENTO) 
						  INNER JOIN OFI_MECANICO MEC on(MEC.EMPRESA  = POS.EMPRESA and MEC.REVENDA  = POS.REVENDA and MEC.MECANICO = POS.MECANICO)	";
            }

            // Orders items by the primary location fields, from zone down to number.
            cmdText += @" where ROM.EMPRESA = :Empresa and ROM.REVENDA = :Revenda and ROM.ROMANEIO = :Romaneio
                        order by
                        REV.LOCACAO_ZONA,
                        REV.LOCACAO_RUA,
                        REV.LOCACAO_ESTANTE,
                        REV.LOCACAO_PRATELEIRA,
                        REV.LOCACAO_NUMERO ";

            // Binds Empresa, Revenda and Romaneio from the identifier's properties.
            return DbContext.ObterLista<PecItensRomaneioModel>(cmdText, pecIdentificadorRomaneio, dbTransaction);

        }

        /// <summary>
        /// Obtém a impressora configurada para o romaneio.
        /// </summary>
        /// <param name="pecIdentificadorRomaneio">Identificador de romaneio para impressao.</param>
        private int? ObtemImpressoraParaRomaneio(PecIdentificadorRomaneioModel pecIdentificadorRomaneio)
        {
            // Every item row of the romaneio matches this query, and a single scalar is returned
            // as the printer.
            string cmdText = @"SELECT IMPRESSORA FROM PEC_ROMANEIO 
					WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ROMANEIO = :Romaneio ";

            return DbContext.ObterScalar<int?>(cmdText, pecIdentificadorRomaneio);
        }

        /// <summary>
        /// Obtém a Ordem de Impressao
        /// </summary>
        /// <returns>INT com valor de ordem de impressão.</returns>
        public int? ObtemOrdemImpressao(int empresa, int revenda, long contato)
        {
            // Counts the distinct romaneio numbers already recorded for the contact. The fallback
            // of 1 applies only when the scalar comes back null.
            var cmdText = @"select count(distinct ROMANEIO) 
                          from PEC_ROMANEIO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";


            return DbContext.ObterScalar<int?>(cmdText, new { empresa, revenda, contato }) ?? 1;
        }

        /// <summary>
        /// Queues a reprint. It reads the earlier print request, then either stops with 206 Partial
        /// Content when GerImpressoraModulo.ImprimirPdf is true for that printer, or inserts a new
        /// request row. If the insert writes nothing, it asks a yes/no question through a 208
        /// exception.
        /// </summary>
        public string ReimprimeRomaneio(RomaneioIdentificador identificacaoAtendimento)
        {
            // Reads the earlier request for this romaneio and contact into a single row.
            string cmdText = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
					IMPRESSORA Impressora,
					CONTATO Contato,
					ROMANEIO Romaneio,
					TIPO_ROMANEIO TipoRomaneio FROM GER_IMPRESSAO_ROMANEIO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ROMANEIO = :Romaneio AND CONTATO = :Contato";


            GerImpressaoRomaneioModel retornoQuery = DbContext.Obter<GerImpressaoRomaneioModel>(cmdText, identificacaoAtendimento);

            // The 206 exception carries the romaneio number as text alongside the message.
            if (new GerImpressoraModulo().ImprimirPdf(identificacaoAtendimento.Empresa,identificacaoAtendimento.Revenda, retornoQuery.Impressora))
                throw new BeltaroException(identificacaoAtendimento.Romaneio.ToString(), "É necessário executar o endpoint para baixar o pdf.", httpStatusCode: HttpStatusCode.PartialContent);

            // The new row keeps the printer and type from the earlier request. It takes the
            // requesting user and the current local time. DataImpressao and UsuarioImpressao are
            // not set in the initializer.
            GerImpressaoRomaneioModel registro = new GerImpressaoRomaneioModel()
            {
                Empresa = identificacaoAtendimento.Empresa,
                Revenda =identificacaoAtendimento.Revenda,
                Impressora = retornoQuery.Impressora,
                Contato = identificacaoAtendimento.Contato,
                Romaneio = identificacaoAtendimento.Romaneio,
                TipoRomaneio = retornoQuery.TipoRomaneio,
                UsuarioSolicitacao = identificacaoAtendimento.Usuario,
                DataSolicitacao = DateTime.Now
            };

            // Success is detected by comparing the exact message returned by
            // CriaRegistroGerImpressaoRomaneio. Changing that text there would send every reprint
            // into this branch.
            if (CriaRegistroGerImpressaoRomaneio(registro) != "Registro gravado com sucesso")
            {
                List<string> mensagem = new List<string> {
                    "Ocorreu um problema na Impressão do romaneio pela a impressora, deseja obter o PDF? "
               };

                // Status 208 carries a yes/no dialog built by ConfiguracoesComunsDeDialogo, with
                // the romaneio number attached as identificacaoParametroComunicacao.
                throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: HttpStatusCode.AlreadyReported, informacoesAdicionais: ConfiguracoesComunsDeDialogo.PerguntaSimNao(string.Join("\r\n", mensagem), identificacaoParametroComunicacao: (object)identificacaoAtendimento.Romaneio));
            }

            return $"Reimpressão do romaneio {identificacaoAtendimento.Romaneio} enviada para o gerenciador de impressão e impressora {retornoQuery.Impressora}.\r\n";
        }


        /// <summary>
        /// Inserts a print request into GER_IMPRESSAO_ROMANEIO and returns the same two message
        /// texts as the PEC_ROMANEIO insert.
        /// </summary>
        public string CriaRegistroGerImpressaoRomaneio(GerImpressaoRomaneioModel registro, bool? confirmaSubstituicao = null,IDbTransaction transaction=null)
        {
            // O ID do registro é gerado a partir do max(ID) da tabela
            int? id = DbContext.ObterScalar<int?>("(select(CAST(MAX(ID) as numeric(5)) + 1)  FROM GER_IMPRESSAO_ROMANEIO)");

            // The ID is written into the SQL text. With an empty table, MAX(ID) is NULL, the
            // scalar is null and GetValueOrDefault(1) gives 1. With a highest ID of 41, the new
            // row gets 42.
            string cmdText = $@"INSERT INTO GER_IMPRESSAO_ROMANEIO (ID,
					EMPRESA,
					REVENDA,
					IMPRESSORA,
					CONTATO,
					ROMANEIO,
					TIPO_ROMANEIO,
					DATA_SOLICITACAO,
					USUARIO_SOLICITACAO,
					DATA_IMPRESSAO,
					USUARIO_IMPRESSAO) VALUES ({id.GetValueOrDefault(1)},
					:Empresa,
					:Revenda,
					:Impressora,
					:Contato,
					:Romaneio,
					:TipoRomaneio,
					:DataSolicitacao,
					:UsuarioSolicitacao,
					:DataImpressao,
					:UsuarioImpressao)";

            // The transaction argument is passed only to this insert.
            if (DbContext.Execute(cmdText, registro,transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Obtém objetos do tipo <see cref="PecRomaneioSimplesModel"/> para manipulação.
        /// </summary>
        /// <param name="filtro">Objetode com filtros para o SQL</param>
        /// <returns>Lista de objetos do tipo <see cref="PecRomaneioSimplesModel"/>.</returns>
        public List<PecRomaneioSimplesModel> ObterListaSimplesAgrupada(PecRomaneioFiltroSimplesModel filtro, bool pObrigaExistirCheckin = false)
        {
            // complemento1 collects optional WHERE conditions and complemento2 an optional join.
            // Both are spliced into the SQL text, and each condition's value is bound by name from
            // filtro.
            string complemento1 = string.Empty;
            string complemento2 = string.Empty;

            // The OS condition is assigned rather than appended. That works only because it is the
            // first optional condition; the conditions after it append.
            if (filtro.NroOs != null)
                complemento1 = " and PR.NRO_OS = :NroOs";
            if (filtro.Romaneio != null)
                complemento1 += " and PR.ROMANEIO = :Romaneio";
            if (filtro.DataRequisicao != null)
            {
                // Compares the requisition date, converted by CNPUtils.MontaSQLConvertData for the
                // current provider, with :DataRequisicao.
                complemento1 = complemento1 + " and " + CNPUtils.MontaSQLConvertData("PR.DTA_REQUISICAO", DbContext.IsOracle()) + " = :DataRequisicao";
                // The filter's date is reduced to the start of its day before binding. This
                // changes the caller's filtro object.
                filtro.DataRequisicao = filtro.DataRequisicao.Value.Date;
            }

            // With pObrigaExistirCheckin set, only contacts that have a MOB_CHECKIN row remain.
            // Several check-ins for one contact would multiply the rows, and the outer GROUP BY
            // collapses them.
            if (pObrigaExistirCheckin)
                complemento2 = @" inner join MOB_CHECKIN MC on
                                (CC.EMPRESA = MC.EMPRESA 
                                    and CC.REVENDA = MC.REVENDA
                                    and CC.CONTATO = MC.CONTATO)";

            // The inner query yields one row per item line. The outer GROUP BY reduces these to
            // one row per romaneio, OS, date, client name and pair of signature IDs, ordered by
            // company, resale and romaneio.
            string cmdText = $@"Select Empresa, Revenda, Romaneio, NroOs, DataRequisicao, NomeCliente, IdAssinaturaMecanico, IdAssinaturaSeparador From
                            (Select  PR.EMPRESA Empresa,
                                    PR.REVENDA Revenda,
                                    PR.ROMANEIO Romaneio,
                                    PR.NRO_OS NroOs,
                                    {CNPUtils.MontaSQLConvertData("PR.DTA_REQUISICAO", DbContext.IsOracle())} DataRequisicao,
                                    FC.NOME NomeCliente,
                                    PR.ID_ASSINATURA IdAssinaturaMecanico,
                                    PR.ID_ASSINATURA_SEPARADOR IdAssinaturaSeparador
                            From PEC_ROMANEIO PR
                                inner join CAC_CONTATO CC on
                                    (PR.EMPRESA = CC.EMPRESA
                                        and PR.REVENDA = CC.REVENDA
                                        and PR.CONTATO = CC.CONTATO)
                                inner join FAT_CLIENTE FC on 
                                    (CC.CLIENTE = FC.CLIENTE)
                                {complemento2}
                            Where PR.EMPRESA = :Empresa
                                and PR.REVENDA = :Revenda
                                {complemento1}) TMP
                            Group By Empresa, Revenda, Romaneio, NroOs, DataRequisicao, NomeCliente, IdAssinaturaMecanico, IdAssinaturaSeparador
                            Order by Empresa, Revenda, Romaneio";

            return DbContext.ObterLista<PecRomaneioSimplesModel>(cmdText, filtro);
        }

        /// <summary>
        /// Returns the contact of a romaneio. The SQL fragment starts at the column name.
        /// CNPUtils.MontaSQLTop completes it for the provider reported by IsOracle, and the ORDER
        /// BY on DTA_REQUISICAO is appended to that result, so the fragment must keep this shape.
        /// The two signature ID readers below follow the same pattern.
        /// </summary>
        public long ObterContato(int pEmpresa, int pRevenda, int pRomaneio, IDbTransaction transaction = null)
        {
            string cmdText = @"CONTATO
                            From PEC_ROMANEIO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ROMANEIO = :Romaneio";

            return DbContext.ObterScalar<long>(CNPUtils.MontaSQLTop(cmdText, DbContext.IsOracle()) + " Order by DTA_REQUISICAO", new { Empresa = pEmpresa, Revenda = pRevenda, Romaneio = pRomaneio }, transaction: transaction);
        }

        /// <summary>
        /// Stores the mechanic's signature photo ID on every item line of the romaneio, so the
        /// readers below find it whichever row they read.
        /// </summary>
        public void AtualizaAssinatura(int pEmpresa, int pRevenda, int pRomaneio, long pIdFoto, IDbTransaction transaction = null)
        {
            string cmdText = @"Update PEC_ROMANEIO 
                            Set ID_ASSINATURA = :IdFoto
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ROMANEIO = :Romaneio";

            DbContext.Execute(cmdText, new { Empresa = pEmpresa, Revenda = pRevenda, Romaneio = pRomaneio, IdFoto = pIdFoto }, transaction: transaction);
        }

        /// <summary>
        /// Same as AtualizaAssinatura, but for the parts separator's signature column.
        /// </summary>
        public void AtualizaAssinaturaSeparador(int pEmpresa, int pRevenda, int pRomaneio, long pIdFoto, IDbTransaction transaction = null)
        {
            string cmdText = @"Update PEC_ROMANEIO 
                            Set ID_ASSINATURA_SEPARADOR = :IdFoto
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ROMANEIO = :Romaneio";

            DbContext.Execute(cmdText, new { Empresa = pEmpresa, Revenda = pRevenda, Romaneio = pRomaneio, IdFoto = pIdFoto }, transaction: transaction);
        }

        /// <summary>
        /// Returns the mechanic's signature ID, which is null when it was never set.
        /// </summary>
        public long? ObterIdAssinatura(int pEmpresa, int pRevenda, int pRomaneio, IDbTransaction transaction = null)
        {
            string cmdText = @"ID_ASSINATURA
                            From PEC_ROMANEIO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ROMANEIO = :Romaneio";

            return DbContext.ObterScalar<long?>(CNPUtils.MontaSQLTop(cmdText, DbContext.IsOracle()) + " Order by DTA_REQUISICAO", new { Empresa = pEmpresa, Revenda = pRevenda, Romaneio = pRomaneio }, transaction: transaction);
        }

        /// <summary>
        /// Returns the separator's signature ID, which is null when it was never set.
        /// </summary>
        public long? ObterIdAssinaturaSeparador(int pEmpresa, int pRevenda, int pRomaneio, IDbTransaction transaction = null)
        {
            string cmdText = @"ID_ASSINATURA_SEPARADOR
                            From PEC_ROMANEIO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ROMANEIO = :Romaneio";

            return DbContext.ObterScalar<long?>(CNPUtils.MontaSQLTop(cmdText, DbContext.IsOracle()) + " Order by DTA_REQUISICAO", new { Empresa = pEmpresa, Revenda = pRevenda, Romaneio = pRomaneio }, transaction: transaction);
        }

        /// <summary>
        /// Lists the item codes on any romaneio line of one OS. An item that appears on several
        /// lines is listed each time.
        /// </summary>
        public List<PecRomaneioItemEstoqueModel> ObterItensPorOS(int empresa, int revenda, int nroOs, DbTransaction dbTransaction = null)
        {
            string cmdText = @"Select ITEM_ESTOQUE
                          from PEC_ROMANEIO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and NRO_OS  = :nroOs";

            return DbContext.ObterLista<PecRomaneioItemEstoqueModel>(cmdText, new { empresa, revenda, nroOs }, dbTransaction);
        }

        /// <summary>
        /// Returns all item lines of every romaneio for a contact, with the full PEC_ROMANEIO
        /// column set.
        /// </summary>
        public List<PecRomaneioModel> ObterListaRegistroPecRomaneio(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            string cmdText = @"select EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               NRO_LANCAMENTO NroLancamento,
                               ROMANEIO Romaneio,
                               IMPRESSORA Impressora,
                               OBSERVACAO Observacao,
                               ITEM_ESTOQUE ItemEstoque,
                               TIPO Tipo,
                               DIRECAO Direcao,
                               SOLICITANTE Solicitante,
                               QUANTIDADE Quantidade,
                               SITUACAO Situacao,
                               VAL_UNITARIO ValUnitario,
                               DTA_REQUISICAO DtaRequisicao,
                               TIPO_ATENDIMENTO TipoAtendimento,
                               QTD_CONFERIDA QtdConferida,
                               USUARIO_CONFERENCIA UsuarioConferencia,
                               NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
                               NUMERO_VOLUME NumeroVolume,
                               ESPECIE_VOLUME EspecieVolume,
                               QTD_VOLUMES QtdVolumes,
                               ORDEM_IMPRESSAO OrdemImpressao,
                               USUARIO_SEPARACAO UsuarioSeparacao,
                               DTA_INICIO_SEPARACAO DtaInicioSeparacao,
                               DTA_ENTREGA_EXPEDICAO DtaEntregaExpedicao,
                               MOTIVO_PROBLEMA MotivoProblema FROM PEC_ROMANEIO 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";
            return DbContext.ObterLista<PecRomaneioModel>(cmdText, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Listar Peças do romaneio
        /// </summary>
        /// <returns>Lista dos registros das peças relacionadas ao romaneio.</returns>
        public IList<PecRomaneioModel> ObterDadosPorRomaneio(int empresa, int revenda, long romaneio)
        {
            // Returns all item lines of one romaneio number within a company and resale, across
            // contacts.
            string cmdText = @"SELECT EMPRESA Empresa,
                                 REVENDA Revenda,
                                 CONTATO Contato,
                                 NRO_OS NroOs,
                                 NRO_LANCAMENTO NroLancamento,
                                 ROMANEIO Romaneio,
                                 IMPRESSORA Impressora,
                                 OBSERVACAO Observacao,
                                 ITEM_ESTOQUE ItemEstoque,
                                 TIPO Tipo,
                                 DIRECAO Direcao,
                                 SOLICITANTE Solicitante,
                                 QUANTIDADE Quantidade,
                                 SITUACAO Situacao,
                                 VAL_UNITARIO ValUnitario,
                                 DTA_REQUISICAO DtaRequisicao,
                                 TIPO_ATENDIMENTO TipoAtendimento,
                                 QTD_CONFERIDA QtdConferida,
                                 USUARIO_CONFERENCIA UsuarioConferencia,
                                 NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
                                 NUMERO_VOLUME NumeroVolume,
                                 ESPECIE_VOLUME EspecieVolume,
                                 QTD_VOLUMES QtdVolumes,
                                 ORDEM_IMPRESSAO OrdemImpressao,
                                 USUARIO_SEPARACAO UsuarioSeparacao,
                                 DTA_INICIO_SEPARACAO DtaInicioSeparacao,
                                 DTA_ENTREGA_EXPEDICAO DtaEntregaExpedicao,
                                 MOTIVO_PROBLEMA MotivoProblema 
                            FROM PEC_ROMANEIO 
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND ROMANEIO = :romaneio";

            return DbContext.ObterLista<PecRomaneioModel>(cmdText, new { empresa, revenda, romaneio });
        }

        /// <summary>
        /// Exclui geração de registro na tabela PEC_ROMANEIO
        /// </summary>
        public void ExcluiRegistroPecRomaneio(int empresa, int revenda, long contato, int? nroOs, long romaneio, IDbTransaction transaction = null)
        {
            // Deletes the lines of one romaneio for a contact and OS in one statement. The
            // affected-row count is not returned.
            string cmdText = @"DELETE FROM PEC_ROMANEIO WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND CONTATO = :contato
					AND NRO_OS  = :nroOs
					AND ROMANEIO = :romaneio ";

            DbContext.Execute(cmdText, new { empresa, revenda, contato, nroOs, romaneio }, transaction);
        }

        #endregion

        #region Métodos Públicos de imagem

        /// <summary>
        /// Turns a base64 signature into an iTextSharp image. It returns null when the text is
        /// empty or its type is neither png nor jpg.
        /// </summary>
        public Image ConverteImage(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                return null;

            // Decoding runs before the type check, so invalid base64 throws FormatException even
            // when the type would have been rejected.
            byte[] bytes = Convert.FromBase64String(base64);
            // ObterExtensaoArquivo is applied to the base64 text itself, and its result selects
            // the decoder below.
            var tipoImagem = base64.ObterExtensaoArquivo();

            // png goes through PngImage.GetImage and jpg through the Jpeg constructor. Any other
            // value returns null, which GeraAssinaturas treats as no signature.
            return tipoImagem switch
            {
                "png" => PngImage.GetImage(bytes),
                "jpg" => new Jpeg(bytes),
                _ => null,
            };
        }
        #endregion 

    }
}
