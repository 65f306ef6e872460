/*
 * Drives the integration with the remote data-collection service. CarregaParametroDsm loads and
 * validates the parameters, then a run either writes transactions to XML files or hands over to
 * the web-service sender. The XML path queries each section in order and writes one Transaction
 * per row through the Escreve* methods, starting a new file after maximoNodes transactions;
 * inicio, sequencia, caminho and idTransacion carry that state between ParametrosXML,
 * MontaCabecalhoXml and FechaIniciaXML. Afterwards rows are marked through the item modules,
 * depending on the generate-only flag. A second flow reads the first TSL file into level entries,
 * stores the levels per part number and moves the file.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System.Xml;
using System.Net;
using System.Data;
using System.Xml.Serialization;
using MelveLin.ExceptionManager;
using Renci.SshNet;
using static DsmGlobalHomoServiceReference.HeaderVersion;
using static DsmGlobalHomoServiceReference.DescriptionDescriptionLanguage;
using static DsmGlobalHomoServiceReference.PartPriceUpdateCurrency;
using static DsmGlobalHomoServiceReference.PartPriceUpdatePriceType;
using static DsmGlobalHomoServiceReference.PartOrderOrderType;
using static DsmGlobalHomoServiceReference.PartOrderForecastBase;
using static DsmGlobalHomoServiceReference.PartOrderPointOfSale;
using static DsmGlobalHomoServiceReference.PartReceptionSupplier;
using static DsmGlobalHomoServiceReference.StockAdjustmentReasonForAdjustment;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaIntegracaoDsmService : BaseModulo
    {
        /// <summary>
        /// File-name part, with a leading backslash, built by ParametrosXML and appended to the
        /// send directory.
        /// </summary>
        private string nomeArquivo;
        /// <summary>
        /// Numbers the files written by one instance. ParametrosXML increments it before each new
        /// file and nothing shown resets it, so a second run on the same instance continues from
        /// the last number.
        /// </summary>
        private int sequencia;
        /// <summary>
        /// Taken once when the instance is created, to the second, so every file the instance
        /// writes shares this timestamp and the names differ only by sequencia.
        /// </summary>
        private readonly string data_Hoje = DateTime.Now.ToString("yyyyMMddTHHmmss");
        /// <summary>
        /// Full path of the file currently being written, set by ParametrosXML and passed to
        /// MontaCabecalhoXml.
        /// </summary>
        private string caminho;
        /// <summary>
        /// 1 while a file is open and 0 when the next row must open a new one; ParametrosXML sets
        /// it and FechaIniciaXML clears it.
        /// </summary>
        private int inicio;
        /// <summary>
        /// Transactions per file: reaching it closes the current file, and the next row opens
        /// another.
        /// </summary>
        private readonly int maximoNodes = 1000;
        /// <summary>
        /// Id counter shared by the XML writer, which restarts it for each file, and the
        /// web-service builders, which restart it for each message.
        /// </summary>
        public int idTransacion;
        /// <summary>
        /// Copy of the request's SoGera, read by ParametrosXML to choose the file name and at the
        /// end of ExecutaGeraXmlDsm to decide which rows are marked.
        /// </summary>
        private string somenteGera;
        /// <summary>
        /// Path of the first inbound file whose name contains TSL, set by
        /// CarregaParametroXmlImpordato.
        /// </summary>
        private string caminhoArquivoTslImportado;
        /// <summary>
        /// Set by every web-service builder that adds a transaction; decides whether
        /// ExecutaUpdateHomo or ExecutaUpdateProd contacts the service.
        /// </summary>
        private bool existeDados;
        #region Modulos e Services

        private GerAgendamentoBaseModulo agendamentoModulo { get; set; }
        /// <summary>
        /// Source of every section's rows, each query keyed by Empresa and Revenda.
        /// </summary>
        private ScaIntegracaoDsmModulo scaIntegracaoDsmBDModulo { get; set; }
        private ScaParametroService scaParametroModulo { get; set; }
        private ScaParametroModulo scaParametroBDModulo { get; set; }
        private PecItemEstoqueModulo pecItemEstoqueModulo { get; set; }
        private PecItemRevendaModulo pecItemRevendaModulo { get; set; }
        #endregion


        #region Listas

        /// <summary>
        /// Filled by CarregaParametroDsm. The sender reads the active environment, the user and the
        /// decrypted password from it, so it must be loaded before any send.
        /// </summary>
        private ScaParametroModel scaParametroModel { get; set; }
        private ScaParametroBaseModel scaParametroBaseModel { get; set; }
        /// <summary>
        /// Section lists shared by the XML writer and both web-service variants. In all three, the
        /// stock-introduction list's Count decides whether corrections are produced.
        /// </summary>
        private List<ScaDsmPartIntStockIntroductionResult> scaDsmPartIntStockIntroductionResult { get; set; }
        private List<ScaDsmPartReceptionResult> scaDsmPartReceptionResult { get; set; }
        private List<ScaDsmPartDeliveryResult> scaDsmPartDeliveryResult { get; set; }
        private List<ScaDsmLostSaleResult> scaDsmLostSaleResult { get; set; }
        private List<ScaDsmSetStockBalanceResult> scaDsmSetStockBalanceResult { get; set; }
        private List<ScaDsmPartCorrectionResult> scaDsmPartCorrectionResult { get; set; }

        #endregion


        #region Propriedades DSM

        /* Declarações para o envio dos dados ao DSM pelo método Homalogação e Produção */
        private DsmGlobalHomoServiceReference.PartOrder PartOrderH { get; set; }
        /// <summary>
        /// Last order and last delivery built by the web-service builders, one pair per
        /// environment; each send resets them to null first.
        /// </summary>
        private DsmGlobalHomoServiceReference.PartDelivery PartDeliveryH { get; set; }
        private DsmGlobalProdServiceReference.PartOrder PartOrderP { get; set; }
        private DsmGlobalProdServiceReference.PartDelivery PartDeliveryP { get; set; }
        /* ======================================================================== */
        private List<ScaDsmSetStockBalanceResult> ListaSetStockBalanceResult { get; set; }
        /// <summary>
        /// Directories copied from the parameters by CarregaParametroDsm: XML files are written to
        /// the send directory, TSL files are searched in the inbound directory, and processed TSL
        /// files are moved to the read directory.
        /// </summary>
        private string dsmDirArquivosEnviar { get; set; }
        private string dsmDirArquivosEnviados { get; set; }
        private string dsmDirEntradaRecebidos { get; set; }
        private string dsmDirEntradaLidos { get; set; }
        private string dsmUsuario { get; set; }
        #endregion
        /// <summary>
        /// Creates the modules and empty lists so every field is non-null before parameters are
        /// loaded. The order and delivery objects created here are replaced with null at the start
        /// of each web-service send.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {

            agendamentoModulo = new GerAgendamentoBaseModulo(null);
            scaIntegracaoDsmBDModulo = new ScaIntegracaoDsmModulo(null);
            scaParametroModulo = new ScaParametroService();
            scaParametroBDModulo = new ScaParametroModulo();
            pecItemEstoqueModulo = new PecItemEstoqueModulo();
            pecItemRevendaModulo = new PecItemRevendaModulo();
            scaParametroModel = new ScaParametroModel();
            scaParametroBaseModel = new ScaParametroBaseModel();
            scaDsmPartIntStockIntroductionResult = new List<ScaDsmPartIntStockIntroductionResult>();
            scaDsmPartReceptionResult = new List<ScaDsmPartReceptionResult>();
            scaDsmPartDeliveryResult = new List<ScaDsmPartDeliveryResult>();
            scaDsmLostSaleResult = new List<ScaDsmLostSaleResult>();
            scaDsmSetStockBalanceResult = new List<ScaDsmSetStockBalanceResult>();
            scaDsmPartCorrectionResult = new List<ScaDsmPartCorrectionResult>();
            PartOrderH = new DsmGlobalHomoServiceReference.PartOrder();
            PartOrderP = new DsmGlobalProdServiceReference.PartOrder();
            PartDeliveryH = new DsmGlobalHomoServiceReference.PartDelivery();
            PartDeliveryP = new DsmGlobalProdServiceReference.PartDelivery();
            ListaSetStockBalanceResult = new List<ScaDsmSetStockBalanceResult>();
        }
        /// <summary>
        /// Runs the base constructor, then Inicializa, so all modules and lists exist before any
        /// public method is called.
        /// </summary>
        public ScaIntegracaoDsmService(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext);

        }

        /// <summary>
        /// Entry point. Parameters are loaded for the request's Empresa and Revenda, then SoGera
        /// routes: exactly "S" writes XML files only, and any other value, including null or
        /// lower-case "s", goes to the web-service sender.
        /// </summary>
        public string ExecutaIntegracaoDsm(ScaIntegracaoDsmRequest filtro)
        {
            // False means the integration flag is not 'S'; nothing is written or sent and the
            // message is returned instead of an exception.
            if (!CarregaParametroDsm(filtro.Empresa, filtro.Revenda))
            {
                return ("DSM Utiliza Integracao desabilitado (DsmUtilizaIntegracao -> 'N'). ");
            }
            if (filtro.SoGera == "S")
            {
                // Only "S" reaches the XML writer through this method, so its marking steps for
                // other flag values run only when ExecutaGeraXmlDsm is called directly.
                return ExecutaGeraXmlDsm(filtro);
            }

            return ExecutaEnvioDsmGlobal(filtro);

        }

        /// <summary>
        /// Writes every section's rows as Transaction elements in the order for-sale parts, price
        /// updates, stock introductions, receptions, orders, deliveries, adjustments, lost sales,
        /// removals, balances and, when stock introductions exist, corrections. Each section opens
        /// a file on its first row only, so no file is created when every query returns nothing.
        /// </summary>
        public string ExecutaGeraXmlDsm(ScaIntegracaoDsmRequest filtro)
        {
            XmlTextWriter writer = null;
            // Stored for ParametrosXML and for the marking steps at the end of this method.
            somenteGera = filtro.SoGera;
            // Restarts numbering; ParametrosXML also resets it whenever a file is opened.
            idTransacion = 0;
            /* Consulta para os resultados das peças para venda*/
            List<ScaDsmPartForSaleIntroduction> ListaPartForSaleIntroduction = new List<ScaDsmPartForSaleIntroduction>();


            /* Consulta para os resultados das peças para ordem de peças*/
            List<ScaDsmPartOrder> ListaPartOrder;


            /* Consulta para os resultados das peças para Ajuste de estoque*/
            List<ScaDsmStockAdjustment> ListaStockAdjustment;
            /* Consulta para os resultados das peças para remoção de estoque*/
            List<ScaDsmRemovePartInStock> ListaRemovePartInStock;
            // Kept in a local because the for-sale rows are marked at the end when the flag is
            // "N".
            ListaPartForSaleIntroduction = scaIntegracaoDsmBDModulo.ObterListaPartForSaleIntroduction(filtro.Empresa, filtro.Revenda);
            // Inicio - Tag Transaction
            try
            {
                foreach (var item in ListaPartForSaleIntroduction)
                {
                    // First row of a new file: ParametrosXML resets the id and chooses the path,
                    // then MontaCabecalhoXml opens the writer and writes the header. Every section
                    // repeats this check because any of them may be the one that opens a file.
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    // Incremented before the write, so ids in a file run from 1; at maximoNodes
                    // the file is closed and the counter reset to 0.
                    idTransacion++;
                    EscreveTagPartForSaleIntroduction(writer, item);
                    // Worked example: 2,500 rows across all sections give three files with 1,000,
                    // 1,000 and 500 transactions, named with sequencia 1, 2 and 3.
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
                // Price updates, queried inline; each row produces two Transaction elements, gross
                // then net.
                foreach (ScaDsmPartPriceUpdate item in scaIntegracaoDsmBDModulo.ObterListaPartPriceUpdate(filtro.Empresa, filtro.Revenda))
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagPartPriceUpdate(writer, item);
                    // Uses >= because EscreveTagPartPriceUpdate advances the counter a second
                    // time. Entering a row at 998, the ids written are 999 and 1000 and the file
                    // closes; entering at 999 the counter passes 1000 without stopping on it,
                    // which == would miss.
                    if (idTransacion >= maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                // Closes the open file before wrapping the error so the writer releases it.
                if (writer != null) { writer.Close(); };
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }

            /* Consulta para os resultados das peças para introdução de estoque*/

            scaDsmPartIntStockIntroductionResult = scaIntegracaoDsmBDModulo.ObterListaPartIntStockIntroduction(filtro.Empresa, filtro.Revenda);

            /*Tag PartInStockIntroduction para escrita no XML*/
            try
            {
                // Stock introductions, kept in the shared field that later gates the correction
                // section.
                foreach (var item in scaDsmPartIntStockIntroductionResult)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagPartInStockIntroduction(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }

            /* Consulta para os resultados das peças recebimentos*/
            scaDsmPartReceptionResult = scaIntegracaoDsmBDModulo.ObterListaPartReception(filtro.Empresa, filtro.Revenda);

            /* Tag PartReception para escrita no XML*/
            try
            {
                // Receptions, one Transaction per row, continuing the current file's numbering.
                foreach (var item in scaDsmPartReceptionResult)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagPartReception(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }
            /* Consulta para as tags ORDER*/
            ListaPartOrder = scaIntegracaoDsmBDModulo.ObterListaPartOrder(filtro.Empresa, filtro.Revenda);
            /*Tag PartOrder para escrita no XML*/
            try
            {
                // Orders, written with the row's own order type, forecast base and point of sale
                // strings.
                foreach (var item in ListaPartOrder)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagPartOrder(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }
            /* Consulta para as tags Delivery*/
            scaDsmPartDeliveryResult = scaIntegracaoDsmBDModulo.ObterListaPartDelivery(filtro.Empresa, filtro.Revenda);
            /*Tag PartDelivery para escrita no Xml*/
            try
            {
                // Deliveries, with the sign of the quantity set by Tipo inside
                // EscreveTagPartDelivery.
                foreach (var item in scaDsmPartDeliveryResult)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagPartDelivery(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }
            // Kept in a local because adjustment rows are marked at the end when the flag is "N".
            ListaStockAdjustment = scaIntegracaoDsmBDModulo.ObterListaStockAdjustment(filtro.Empresa, filtro.Revenda);
            /*Tag StockAdjustment para escrita no Xml*/
            try
            {
                foreach (ScaDsmStockAdjustment item in ListaStockAdjustment)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagStockAdjustment(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }
            /* Consulta para as tags Venda Perdida*/
            scaDsmLostSaleResult = scaIntegracaoDsmBDModulo.ObterListaLostSale(filtro.Empresa, filtro.Revenda);
            /*Tag lostSale para escrita no Xml*/
            try
            {
                // Lost sales, one Transaction per row.
                foreach (var item in scaDsmLostSaleResult)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagLostSale(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }

            // Removals, held in a local list that no later step reads.
            ListaRemovePartInStock = scaIntegracaoDsmBDModulo.ObterListaRemovePartInStock(filtro.Empresa, filtro.Revenda);
            /*Tag PartRemoveInStock para escrita no Xml*/
            try
            {
                foreach (var item in ListaRemovePartInStock)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagRemovePartInStock(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }

            /* Consulta para as tags SetStockBalance - Equivalente a Acerto de local e Dt.Ult.Venda*/
            scaDsmSetStockBalanceResult = scaIntegracaoDsmBDModulo.ObterListaSetStockBalance(filtro.Empresa, filtro.Revenda);

            /*Tag PartSetStockBalance para escrita no Xml*/
            try
            {
                // Balances, each stamped with the clock time at write.
                foreach (var item in scaDsmSetStockBalanceResult)
                {
                    if (inicio == 0)
                    {
                        ParametrosXML();
                        writer = MontaCabecalhoXml(caminho);
                    }
                    idTransacion++;
                    EscreveTagSetStockBalance(writer, item);
                    if (idTransacion == maximoNodes)
                    {
                        FechaIniciaXML(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
            }

            // The stock-introduction list is queried again instead of reusing the one written
            // above; corrections are queried and written only when it has rows.
            scaDsmPartIntStockIntroductionResult = scaIntegracaoDsmBDModulo.ObterListaPartIntStockIntroduction(filtro.Empresa, filtro.Revenda);
            if (scaDsmPartIntStockIntroductionResult.Count > 0)
            {
                scaDsmPartCorrectionResult = scaIntegracaoDsmBDModulo.ObterListaPartCorrection(filtro.Empresa, filtro.Revenda);


                /*Tag PartCorrection para escrita no Xml*/
                try
                {
                    // Each correction continues the current file's numbering and may trigger a
                    // rollover like the other sections.
                    foreach (var item in scaDsmPartCorrectionResult)
                    {
                        if (inicio == 0)
                        {
                            ParametrosXML();
                            writer = MontaCabecalhoXml(caminho);
                        }
                        idTransacion++;
                        EscreveTagPartCorrection(writer, item);
                        if (idTransacion == maximoNodes)
                        {
                            FechaIniciaXML(writer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a exportacao DSM: " + ex.Message);
                }
            }

            // inicio set to 1 means a file is still open. Closing the root element and the
            // writer flushes it to disk.
            if (writer != null && inicio == 1)
            {
                // Reached only while a file remains open. When the last file was closed on
                // reaching exactly maximoNodes, this branch is skipped and the writer is not
                // closed twice.
                writer.WriteEndElement();
                writer.Close();
            }
            else if (writer == null)
            {
                // Raised when no section produced anything.
                throw new BeltaroException("Nenhum registro encontrado");
            }


            // Correction marking runs for any flag other than "S", including null, empty and "N";
            // generate-only runs with "S" mark nothing.
            if (String.IsNullOrEmpty(somenteGera) || "S" != somenteGera)
            {
                try
                {
                    //Marca a primeira introdução de estoque de peças.
                    scaDsmPartIntStockIntroductionResult = scaIntegracaoDsmBDModulo.ObterListaPartIntStockIntroduction(filtro.Empresa, filtro.Revenda);
                    // Marks each correction row loaded earlier in this method, by its ItemEstoque,
                    // and only when the stock-introduction list queried again here is not empty.
                    if (scaDsmPartIntStockIntroductionResult.Count > 0)
                    {
                        foreach (var item in scaDsmPartCorrectionResult)
                        {
                            AlteraScaDsmEnvioCorrecao(filtro.Empresa, filtro.Revenda, item.ItemEstoque);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a atualização no DSM (AlteraScaDsmEnvioCorrecao): " + ex.Message);
                }
            }
            // Only the exact flag "N" marks adjustment rows by ItemEstoque and for-sale rows
            // through the item-stock module; a value such as "X" gets the correction marking above
            // but not this one.
            if ("N" == somenteGera)
            {

                try
                {
                    foreach (var item in ListaStockAdjustment)
                    {
                        AlteraScaDsmEnvioLocacao(filtro.Empresa, filtro.Revenda, item.ItemEstoque);
                    }
                    foreach (var item in ListaPartForSaleIntroduction)
                    {
                        AlteraScaPecaEnvioDsmPecItemEstoque(filtro.Empresa, item.ItemEstoque);
                    }
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a atualização no DSM (AlteraScaDsmEnvioLocacao ou AlteraDsmEnvioPecItemInventario): " + ex.Message);
                }
            }

            // The same text is returned whether one file or several were written.
            return "Arquivo Gerado OK";
        }


        #region Metodos Dsm

        /// <summary>
        /// Writes one Transaction holding a part update and two price updates, gross and net, for
        /// the same operator and part. Callers increment idTransacion before calling, so it already
        /// holds this row's id.
        /// </summary>
        public void EscreveTagPartForSaleIntroduction(XmlTextWriter writer, ScaDsmPartForSaleIntroduction pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            /*PartForSaleIntroduction -> PartForSaleUpdate e PartPriceUpdate(GROSS e NET * Valor para PURCHASE)*/
            writer.WriteStartElement("PartForSaleIntroduction");
            /* PartForSaleUpdate -> AssortmentOperatorID e PartId */
            writer.WriteStartElement("PartForSaleUpdate");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            /* 8.2.5.6.2 Apenas números podem ser usados em um part number */
            writer.WriteAttributeString("partNumber", pecas.PartNumber.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            //PartPrice Gross
            writer.WriteStartElement("PartPriceUpdate");
            // Price is written as "0" for both types; EscreveTagPartPriceUpdate writes row prices
            // from its own query.
            writer.WriteAttributeString("price", "0");
            // validFrom to the minute with a literal T; currency is written as the row's text,
            // while the web builders use a fixed enum member.
            writer.WriteAttributeString("validFrom", pecas.ValidFrom.ToString("yyyyMMddTHHmm"));
            writer.WriteAttributeString("currency", pecas.Currency);
            writer.WriteAttributeString("priceType", "PurchaseGross");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            /* 8.2.5.6.2 Apenas números podem ser usados em um part number */
            writer.WriteAttributeString("partNumber", pecas.PartNumber.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            //PartPrice Net
            writer.WriteStartElement("PartPriceUpdate");
            writer.WriteAttributeString("price", "0");
            writer.WriteAttributeString("validFrom", pecas.ValidFrom.ToString("yyyyMMddTHHmm"));
            writer.WriteAttributeString("currency", pecas.Currency);
            writer.WriteAttributeString("priceType", "PurchaseNet");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            /* 8.2.5.6.2 Apenas números podem ser usados em um part number */
            writer.WriteAttributeString("partNumber", pecas.PartNumber.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Closes PartForSaleIntroduction, then Transaction; the Message root stays open for
            // the next row.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes two sibling Transactions per row, gross then net, with the same price, date,
        /// operator and part. The second needs its own id, so this method advances idTransacion
        /// itself and the caller checks the file limit with &gt;=.
        /// </summary>
        public void EscreveTagPartPriceUpdate(XmlTextWriter writer, ScaDsmPartPriceUpdate pecas)
        {
            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            // The caller already incremented for the gross entry; this second increment gives the
            // net entry the next id, for example 41 for gross and 42 for net.
            idTransacion++;
            writer.WriteStartElement("PartPriceUpdate");
            writer.WriteAttributeString("price", pecas.Price.ToString());
            writer.WriteAttributeString("validFrom", pecas.ValidFrom.ToString("yyyyMMddTHHmm"));
            writer.WriteAttributeString("currency", pecas.Currency);
            writer.WriteAttributeString("priceType", "PurchaseGross");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            /* 8.2.5.6.2 Apenas números podem ser usados em um part number */
            writer.WriteAttributeString("partNumber", pecas.PartNumber.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            // Closes the first Transaction before the second begins, so both sit directly under
            // Message.
            writer.WriteEndElement();
            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("PartPriceUpdate");
            writer.WriteAttributeString("price", pecas.Price.ToString());
            writer.WriteAttributeString("validFrom", pecas.ValidFrom.ToString("yyyyMMddTHHmm"));
            writer.WriteAttributeString("currency", pecas.Currency);
            writer.WriteAttributeString("priceType", "PurchaseNet");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            /* 8.2.5.6.2 Apenas números podem ser usados em um part number */
            writer.WriteAttributeString("partNumber", pecas.PartNumber.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Copies the order row's fields as attribute text, including its own order type, forecast
        /// base and point of sale strings.
        /// </summary>
        public void EscreveTagPartOrder(XmlTextWriter writer, ScaDsmPartOrder pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("PartOrder");
            writer.WriteAttributeString("backOrderQuantity", pecas.BackOrderQuantity);
            writer.WriteAttributeString("bookedQuantity", pecas.BookedQuantity);
            writer.WriteAttributeString("customerName", pecas.CustomerName);
            writer.WriteAttributeString("customerNumber", pecas.CustomerNumber);
            writer.WriteAttributeString("customerType", pecas.CustomerType);
            writer.WriteAttributeString("forecastBase", pecas.ForecastBase);
            // Order time to the minute with a literal T; 09:15 gives a value ending in T0915.
            writer.WriteAttributeString("orderTimestamp", pecas.OrderTimestamp.ToString("yyyyMMddTHHmm"));
            writer.WriteAttributeString("orderType", pecas.OrderType);
            writer.WriteAttributeString("orderedQuantity", pecas.OrderedQuantity);
            writer.WriteAttributeString("pointOfSale", pecas.PointOfSale);
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("stockId", pecas.StockId);
            writer.WriteAttributeString("warehouseId", pecas.WarehouseId);
            writer.WriteEndElement();
            writer.WriteStartElement("OrderId");
            writer.WriteAttributeString("orderLineNumber", pecas.OrderLineNumber);
            writer.WriteAttributeString("orderNumber", pecas.OrderNumber);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            writer.WriteAttributeString("partNumber", pecas.PartNumber);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the row's reason text as given, together with quantity, time and the row's
        /// operator, stock and part ids.
        /// </summary>
        public void EscreveTagStockAdjustment(XmlTextWriter writer, ScaDsmStockAdjustment pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("StockAdjustment");
            writer.WriteAttributeString("quantity", pecas.Quantity.ToString());
            writer.WriteAttributeString("reasonForAdjustment", pecas.ReasonForAdjustment);
            writer.WriteAttributeString("stockAdjustmentTime", pecas.StockAdjustmentTime.ToString("yyyyMMddTHHmm"));
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("stockId", pecas.StockId);
            writer.WriteAttributeString("warehouseId", pecas.WarehouseId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            writer.WriteAttributeString("partNumber", pecas.PartNumber);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

        }

        /// <summary>
        /// Writes a removal with its time to the minute and all ids from the row.
        /// </summary>
        public void EscreveTagRemovePartInStock(XmlTextWriter writer, ScaDsmRemovePartInStock pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("RemovePartInStock");
            writer.WriteAttributeString("time", pecas.Time.ToString("yyyyMMddTHHmm"));
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.AssortmenteOperatorId);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("warehouseId", pecas.WarehouseId);
            writer.WriteAttributeString("stockId", pecas.StockId);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", pecas.AssortmentOwnerId);
            writer.WriteAttributeString("partNumber", pecas.PartNumber);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a PartInStock snapshot under PartInStockIntroduction with stock id "1" and owner
        /// "1000" fixed; warehouse, operator and part number come from the row.
        /// </summary>
        public void EscreveTagPartInStockIntroduction(XmlTextWriter writer, ScaDsmPartIntStockIntroductionResult pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("PartInStockIntroduction");
            writer.WriteStartElement("PartInStock");
            writer.WriteAttributeString("stockBalance", pecas.QtdeContabil.ToString());
            writer.WriteAttributeString("availableStock", pecas.QtdeDisponivel.ToString());
            // A null first-entry date becomes an empty attribute, since WriteAttributeString
            // writes the value as given.
            string stockIntroductionTime = pecas.PrimeiraEntradaPeca.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.PrimeiraEntradaPeca) : "";

            writer.WriteAttributeString("stockIntroductionTime", stockIntroductionTime);
            writer.WriteAttributeString("binLocation", pecas.Localizacao);
            string lastSoldTime = pecas.UltimaVendaPeca.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.UltimaVendaPeca) : "19500101T0000";
            // A last-sale date that formats to this second fixed value is mapped to the same
            // fallback, so a null date and that value end up as one and the same string.
            lastSoldTime = lastSoldTime == "19000101T0000" ? "19500101T0000" : lastSoldTime;
            writer.WriteAttributeString("lastSoldTime", lastSoldTime);
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteAttributeString("stockId", "1");
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Quantities of the last purchase and last entry, each date empty when absent; the
        /// supplier is a fixed text for every row.
        /// </summary>
        public void EscreveTagPartReception(XmlTextWriter writer, ScaDsmPartReceptionResult pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("PartReception");
            writer.WriteAttributeString("binnedQuantity", pecas.QtdUltimaCompra.ToString());
            string binnedTime = pecas.DtaUltCompra.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaUltCompra) : "";
            writer.WriteAttributeString("binnedTime", binnedTime);
            writer.WriteAttributeString("receivedQuantity", pecas.QtdUltEntrada.ToString());
            string receptionTime = pecas.DtaUltEntrada.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaUltEntrada) : "";
            writer.WriteAttributeString("receptionTime", receptionTime);
            // Fixed supplier text; the web builders send an enum member instead.
            writer.WriteAttributeString("supplier", "Scania");
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteAttributeString("stockId", "1");
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a delivery: Quantidade 3 with Tipo "D" is written as "-3", any other Tipo as "3".
        /// The order id is built from NroOS and NroLancamento.
        /// </summary>
        public void EscreveTagPartDelivery(XmlTextWriter writer, ScaDsmPartDeliveryResult pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            double deliveredQuantity = pecas.Quantidade;
            if (pecas.Tipo == "D")
            {
                deliveredQuantity = deliveredQuantity * (-1);
            }

            writer.WriteStartElement("PartDelivery");
            writer.WriteAttributeString("deliveredQuantity", deliveredQuantity.ToString());
            // A null DtaRequisicao becomes an empty deliverTime.
            string deliverTime = pecas.DtaRequisicao.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaRequisicao) : "";
            writer.WriteAttributeString("deliverTime", deliverTime);
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteAttributeString("stockId", "1");
            writer.WriteEndElement();
            writer.WriteStartElement("OrderId");
            writer.WriteAttributeString("orderNumber", pecas.NroOS.ToString());
            writer.WriteAttributeString("orderLineNumber", pecas.NroLancamento.ToString());
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a lost sale; a null DtaVendaPerdida becomes an empty lostTime.
        /// </summary>
        public void EscreveTagLostSale(XmlTextWriter writer, ScaDsmLostSaleResult pecas)
        {

            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("LostSale");
            string lostTime = pecas.DtaVendaPerdida.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaVendaPerdida) : "";

            writer.WriteAttributeString("lostTime", lostTime);
            writer.WriteAttributeString("quantity", pecas.Quantidade.ToString());
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("stockId", "1");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The time is the clock at write, to the minute, not a value from the row; every row
        /// written in the same minute gets the same setStockBalanceTime.
        /// </summary>
        public void EscreveTagSetStockBalance(XmlTextWriter writer, ScaDsmSetStockBalanceResult pecas)
        {
            DateTime dataHoje = DateTime.Now;
            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("SetStockBalance");
            writer.WriteAttributeString("stockBalance", pecas.QtdeContabil.ToString());
            string setStockBalanceTime = String.Format("{0:yyyyMMddTHHmm}", dataHoje);
            writer.WriteAttributeString("availableStock", pecas.QtdeAvaliacao.ToString());
            writer.WriteAttributeString("setStockBalanceTime", setStockBalanceTime);
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("stockId", "1");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a correction snapshot under PartCorrection. Absent last-sale and first-entry
        /// dates become empty strings, with none of the fallback mapping of the introduction
        /// writer.
        /// </summary>
        public void EscreveTagPartCorrection(XmlTextWriter writer, ScaDsmPartCorrectionResult pecas)
        {
            writer.WriteStartElement("Transaction");
            writer.WriteAttributeString("id", idTransacion.ToString());
            writer.WriteStartElement("PartCorrection");
            writer.WriteStartElement("PartInStock");
            writer.WriteAttributeString("availableStock", pecas.QtdeAvaliacao.ToString());
            writer.WriteAttributeString("binLocation", pecas.Locacao);
            string lastSoldTime = pecas.DtaSaida.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaSaida) : "";
            writer.WriteAttributeString("lastSoldTime", lastSoldTime);
            writer.WriteAttributeString("stockBalance", pecas.QtdeContabil.ToString());
            string stockIntroductionTime = pecas.DtaPrimEntrada.HasValue ? String.Format("{0:yyyyMMddTHHmm}", pecas.DtaPrimEntrada) : "";
            writer.WriteAttributeString("stockIntroductionTime", stockIntroductionTime);
            writer.WriteStartElement("AssortmentOperatorId");
            writer.WriteAttributeString("identifier", pecas.DsmAop);
            writer.WriteEndElement();
            writer.WriteStartElement("StockId");
            writer.WriteAttributeString("stockId", "1");
            writer.WriteAttributeString("warehouseId", pecas.DsmWarehouse);
            writer.WriteEndElement();
            writer.WriteStartElement("PartId");
            writer.WriteAttributeString("assortmentOwnerId", "1000");
            writer.WriteAttributeString("partNumber", pecas.ItemEstoquePub);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Prepares the next file: restarts the id, advances sequencia, marks a file as open and
        /// builds the path. The second file of an instance is named BR_1482_, then the instance
        /// timestamp, then _2.xml under the send directory.
        /// </summary>
        public void ParametrosXML()
        {
            idTransacion = 0;
            sequencia++;
            inicio = 1;
            nomeArquivo = "\\BR_1482_" + data_Hoje + "_" + sequencia + ".xml";
            // Generate-only runs, 'S' or 's', always use the fixed name GeraXML.xml, so a later
            // file of the same run is written to the same path as an earlier one; sequencia still
            // advances.
            if ((somenteGera == "S") || (somenteGera == "s"))
                caminho = dsmDirArquivosEnviar + "\\GeraXML.xml";
            else
                caminho = dsmDirArquivosEnviar + nomeArquivo;
        }

        /// <summary>
        /// Closes Message and the writer, then resets the id and inicio so that the next row opens
        /// a new file through ParametrosXML.
        /// </summary>
        public void FechaIniciaXML(XmlTextWriter writer)
        {
            writer.WriteEndElement();
            writer.Close();
            idTransacion = 0;
            inicio = 0;
        }

        /// <summary>
        /// Creates or overwrites the file at caminho with UTF-8 encoding, then writes the XML
        /// declaration, a DOCTYPE naming Message with system id dataCollection.dtd, and the Header.
        /// Message is left open for the Transaction elements.
        /// </summary>
        public XmlTextWriter MontaCabecalhoXml(string caminho)
        {
            XmlTextWriter writer = new XmlTextWriter(caminho, System.Text.Encoding.UTF8);
            // Header time to the second, without the milliseconds the web header carries.
            string dataEnvio = DateTime.Now.ToString("yyyyMMddTHHmmss");

            writer.WriteStartDocument();
            writer.WriteDocType("Message", null, "dataCollection.dtd", "");
            writer.Formatting = Formatting.Indented;

            writer.WriteStartElement("Message");
            writer.WriteStartElement("Header");
            writer.WriteAttributeString("sender", "1482");
            writer.WriteAttributeString("version", "1.0");
            writer.WriteAttributeString("sendTime", dataEnvio);
            writer.WriteEndElement();

            return writer;
        }

        /// <summary>
        /// Collects one message per missing parameter and passes the list to RaiseBeltaroException
        /// with 412 Precondition Failed. The existence of the send directory is checked only when
        /// the read directory is filled in.
        /// </summary>
        public void ValidaDiretorioCategoria(ScaParametroModel parametros)
        {

            ExceptionList arErrors = new ExceptionList();
            if (parametros == null)
            {
                arErrors.AddMessage("Parâmetros DSM GLOBAL não configurados.");
            }
            else
            {
                if (string.IsNullOrEmpty(parametros.DsmCategoriaPeca))
                    arErrors.AddMessage("Não encontrou 'Categoria de Peças' nos parametros DSM GLOBAL.");
                if (string.IsNullOrEmpty(parametros.DsmDiretorioEnviar))
                    arErrors.AddMessage("Não encontrou 'Diretório de saída de arquivos' nos Parametros DSM GLOBAL.");
                if (string.IsNullOrEmpty(parametros.DsmDiretorioEntradaRecebidos))
                    arErrors.AddMessage("Não encontrou 'Diretório de entrada de arquivos TSL' nos Parametros DSM GLOBAL.");
                if (string.IsNullOrEmpty(parametros.DsmDiretorioEntradaLidos))
                    arErrors.AddMessage("Não encontrou 'Diretório de saída de arquivos TSL' nos Parametros DSM GLOBAL.");
                else if (!(System.IO.Directory.Exists(parametros.DsmDiretorioEnviar)))
                    arErrors.AddMessage("Não existe 'Diretório de arquivos' informado nos parametros DSM GLOBAL.");
            }


            arErrors.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Reads the first inbound TSL file into one entry per TSLData node, each carrying the
        /// header values of the message and warehouse.
        /// </summary>
        public List<ScaDsmTslMessageWarehouse> ProcessaArquivoTslDsm(ScaArquivoTslDsmRequest filtro)
        {
            List<ScaDsmTslMessageWarehouse> retorno = new List<ScaDsmTslMessageWarehouse>();
            ScaDsmTslMessageWarehouse ret = new ScaDsmTslMessageWarehouse();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the document, such as a DTD, are not
            // fetched while loading.
            doc.XmlResolver = null;
            if (!CarregaParametroDsm(filtro.Empresa, filtro.Revenda))
            {
                // A disabled integration yields one entry with empty strings and the current time,
                // not an empty list. ExecutaAgendamentoTslDsm turns it into a zero-level entry,
                // and AlteraNiveisTslPecItemRevenda then stops on the same disabled check before
                // writing anything.
                retorno.Add(new ScaDsmTslMessageWarehouse { AssortmenteOperatorId = "", SendTime = System.DateTime.Now, DeliveryCustomerNumber = "", Id = "", ProductionTSL = "", ReplenishmentLevel = "", AssortmentOwnerId = "", PartNumber = "" });
                return retorno;
            }
            // Without ImportaTsl the list comes back empty and no file is read.
            if (filtro.ImportaTsl)
            {
                try
                {
                    // Picks the first file whose name contains TSL, and throws when there is none.
                    CarregaParametroXmlImpordato();
                    doc.Load(caminhoArquivoTslImportado);
                    string dtaEnvio = doc.SelectSingleNode("Message").ChildNodes[0].InnerText;
                    var nodeList = doc.SelectNodes("/Message");
                    // Header values come from the first Message and the first Warehouse.
                    // GetNamedItem returns null for a missing attribute, so .Value then throws and
                    // the whole load fails.
                    ret.AssortmenteOperatorId = nodeList[0].Attributes.GetNamedItem("assortmentOperatorId").Value;
                    // sendTime is parsed with the pattern yyyyMMddTHHmmss.
                    ret.SendTime = new DateTimeBeltaro(nodeList[0].Attributes.GetNamedItem("sendTime").Value, "yyyyMMddTHHmmss").ToDateTime();
                    nodeList = doc.SelectNodes("/Message/Warehouse");
                    ret.DeliveryCustomerNumber = nodeList[0].Attributes.GetNamedItem("deliveryCustomerNumber").Value;
                    ret.Id = nodeList[0].Attributes.GetNamedItem("id").Value;
                    // Every TSLData under any Warehouse becomes one entry, so with two warehouses
                    // both sets of nodes appear, labelled with the first warehouse's values.
                    nodeList = doc.SelectNodes("/Message/Warehouse/TSLData");
                    foreach (XmlNode node in nodeList)
                    {
                        ret.ProductionTSL = node.Attributes.GetNamedItem("ProductionTSL").Value;
                        ret.ReplenishmentLevel = node.Attributes.GetNamedItem("ReplenishmentLevel").Value;
                        ret.AssortmentOwnerId = node.Attributes.GetNamedItem("assortmentOwnerId").Value;
                        ret.PartNumber = node.Attributes.GetNamedItem("partNumber").Value;
                        // A new object per node, because ret is reused as scratch; adding ret
                        // itself would leave every entry holding the last node's values.
                        retorno.Add(new ScaDsmTslMessageWarehouse
                        {
                            AssortmenteOperatorId = ret.AssortmenteOperatorId,
                            SendTime = ret.SendTime,
                            DeliveryCustomerNumber = ret.DeliveryCustomerNumber,
                            Id = ret.Id,
                            ProductionTSL = ret.ProductionTSL,
                            ReplenishmentLevel = ret.ReplenishmentLevel,
                            AssortmentOwnerId = ret.AssortmentOwnerId,
                            PartNumber = ret.PartNumber

                        });
                    }

                }
                catch (Exception)
                {
                    // Rethrows unchanged, keeping the original exception and stack trace.
                    throw;
                }

            }

            return retorno;
        }

        /// <summary>
        /// Stores the maximum and minimum levels per part number, then moves the processed TSL file
        /// to the read directory, so the next import's first-match lookup no longer finds it.
        /// </summary>
        public string AlteraNiveisTslPecItemRevenda(AlteraNiveisTslDsmRequest Registro)
        {
            try
            {
                if (!CarregaParametroDsm(Registro.Empresa, Registro.Revenda))
                {
                    return ("DSM Utiliza Integracao desabilitado (DsmUtilizaIntegracao -> 'N'). ");
                }
                if (Registro.AtualizaNivel)
                {

                    // One update per entry, keyed by PartNumber, with no database transaction
                    // passed.
                    foreach (var item in Registro.NivelTslDsm)
                    {
                        AlteraReceberTslPecItemRevenda(Registro.Empresa, Registro.Revenda, item.PartNumber, item.NivelMaximo, item.NivelMinimo);
                    }
                    // Resolves the file path again with the same first-match lookup used when it
                    // was read.
                    CarregaParametroXmlImpordato();
                    string fileName = Path.GetFileName(caminhoArquivoTslImportado);
                    string destinationPath = Path.Combine(dsmDirEntradaLidos, fileName);
                    // File.Move throws when the target exists, so an earlier file of the same name
                    // in the read directory is deleted first.
                    if (File.Exists(destinationPath))
                    {
                        File.Delete(destinationPath);
                    }
                    File.Move(caminhoArquivoTslImportado, destinationPath);
                }

            }
            catch (Exception ex)
            {
                // Wraps any failure, including from the file delete or move, with status 500.
                throw new BeltaroException("Erro ao atualizar Níveis TSL: " + ex.Message, null, 500);
            }

            return "Lista Níveis TSL atualizado com sucesso. ";
        }

        #endregion

        #region Agendamento
        /// <summary>
        /// Runs the integration for the first schedule entry returned for menu and counter. SoGera
        /// "N" routes it through the web-service sender; the result text is discarded, so true only
        /// means no exception was thrown.
        /// </summary>
        public bool ExecutaAgendamentoDsm(int menu, int contador)
        {
            // Outside the try, so an empty schedule list throws here without the scheduling
            // prefix.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            ScaIntegracaoDsmRequest filtro = new ScaIntegracaoDsmRequest
            {
                Empresa = agendamento.Empresa,
                Revenda = agendamento.Revenda,
                DtaAtual = new DateTimeBeltaro(DateTime.Now, "dd-MM-yyyy").ToDateTimeNullable(),
                SoGera = "N"
            };
            try
            {
                ExecutaIntegracaoDsm(filtro);
                return true;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar o agendamento DSM: " + ex.Message);
            }

        }
        /// <summary>
        /// Imports the first TSL file for the first scheduled Empresa and Revenda, converts each
        /// entry to levels and stores them.
        /// </summary>
        public bool ExecutaAgendamentoTslDsm(int menu, int contador)
        {
            List<AlteraNivelTslDsmRequest> listaniveis = new List<AlteraNivelTslDsmRequest>();
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            ScaArquivoTslDsmRequest filtro = new ScaArquivoTslDsmRequest
            {
                Empresa = agendamento.Empresa,
                Revenda = agendamento.Revenda,
                ImportaTsl = true
            };
            try
            {
                foreach (var item in ProcessaArquivoTslDsm(filtro))
                {

                    AlteraNivelTslDsmRequest parametroNiveisTslDsm = new AlteraNivelTslDsmRequest
                    {
                        PartNumber = item.PartNumber,
                        NivelMaximo = string.IsNullOrEmpty(item.ReplenishmentLevel) ? 0 : System.Convert.ToDouble(item.ReplenishmentLevel),
                        NivelMinimo = string.IsNullOrEmpty(item.ProductionTSL) ? 0 : System.Convert.ToDouble(item.ProductionTSL)
                    };
                    listaniveis.Add(parametroNiveisTslDsm);
                }
                AlteraNiveisTslDsmRequest parametro = new AlteraNiveisTslDsmRequest
                {
                    Empresa = agendamento.Empresa,
                    Revenda = agendamento.Revenda,
                    NivelTslDsm = listaniveis,
                    AtualizaNivel = true
                };
                // Checks the parameters again, then writes the levels and moves the file.
                AlteraNiveisTslPecItemRevenda(parametro);
                return true;
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Ocorreu um erro ao executar o agendamento TSL DSM: " + ex.Message);
            }

        }
        #endregion

        #region Parametros

        /// <summary>
        /// Loads the parameters for Empresa and Revenda into scaParametroModel and, when
        /// integration is enabled, copies the directories, decrypts the password into the model and
        /// validates. Every flow calls this first, because the senders, the XML writer and the TSL
        /// flow read these fields.
        /// </summary>
        public bool CarregaParametroDsm(int empresa, int revenda)
        {
            scaParametroBaseModel = new ScaParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            };

            scaParametroModel = scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);
            // Only upper-case 'S' enables; any other value returns false and leaves the directory
            // fields as they were.
            if (scaParametroModel.DsmUtilizaIntegracao == 'S')
            {
                dsmDirArquivosEnviar = scaParametroModel.DsmDiretorioEnviar;
                dsmDirArquivosEnviados = scaParametroModel.DsmDiretorioEnviado;
                dsmDirEntradaRecebidos = scaParametroModel.DsmDiretorioEntradaRecebidos;
                dsmDirEntradaLidos = scaParametroModel.DsmDiretorioEntradaLidos;
                dsmUsuario = scaParametroModel.DsmUsuario;
                // DsmSenha is replaced with the decrypted value fetched separately; this is the
                // password the web clients present.
                scaParametroModel.DsmSenha = BeltaroUtilsComponentes.DeCript(scaParametroModulo.ObterSenhaDsm(scaParametroBaseModel));
                // Validation can throw, so enabled but incomplete parameters end the call here
                // instead of returning false.
                ValidaDiretorioCategoria(scaParametroModel);
                return true;
            }
            return false;
        }
        public void CarregaParametroXmlImpordato()
        {
            // Finds inbound files whose names contain TSL and remembers the first; when none exist
            // it throws a warning exception instead of returning.
            string[] files = Directory.GetFiles(dsmDirEntradaRecebidos, "*TSL*");
            if (files == null || files.Length == 0)
            {
                throw new BeltaroException("Aviso: Nenhum arquivo encontrado para ser processado (TSL): " + dsmDirEntradaRecebidos);
            }

            // Processa o primeiro arquivo encontrado
            caminhoArquivoTslImportado = files[0];
        }

        #endregion

        #region Scania Service
        /// <summary>
        /// Forwards to the item-dealer module; ExecutaGeraXmlDsm calls this one per correction row
        /// after writing, without a database transaction.
        /// </summary>
        public string AlteraScaDsmEnvioCorrecao(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            return pecItemRevendaModulo.AlteraScaDsmEnvioCorrecao(empresa, revenda, itemEstoque, transaction);
        }
        /// <summary>
        /// Forwards to the item-dealer module; called per adjustment row when the flag is "N".
        /// </summary>
        public string AlteraScaDsmEnvioLocacao(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            return pecItemRevendaModulo.AlteraScaDsmEnvioLocacao(empresa, revenda, itemEstoque, transaction);
        }
        /// <summary>
        /// Forwards to the item-stock module, keyed only by Empresa and item; called per for-sale
        /// row when the flag is "N".
        /// </summary>
        public string AlteraScaPecaEnvioDsmPecItemEstoque(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            return pecItemEstoqueModulo.AlteraScaPecaEnvioDsmPecItemEstoque(empresa, itemEstoque, transaction);
        }
        /// <summary>
        /// Used by AlteraNiveisTslPecItemRevenda once for each part number in the request.
        /// </summary>
        public string AlteraReceberTslPecItemRevenda(int empresa, int revenda, string PartNumber, double nivelMaximo, double nivelMinimo, IDbTransaction transaction = null)
        {
            return pecItemRevendaModulo.AlteraReceberTslPecItemRevenda(empresa, revenda, PartNumber, nivelMaximo, nivelMinimo, transaction);
        }
        public bool PossuiTipoTransacao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return scaIntegracaoDsmBDModulo.PossuiTipoTransacao(empresa, revenda, transaction);
        }
        #endregion
    }
}
