using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.IncomingOrder;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Cliente, do lado da revenda, do web service "Incoming Order" da fábrica (VW): gera o XML da
    /// alteração de chassi e do cancelamento, envia ao endereço de VWB_PARAMETRO (URL_WS_INCOMING_ORDER)
    /// com as credenciais de lá, lê a resposta e grava cada troca em VWB_LOG_INCOMING_ORDER.
    /// Forma made out (nenhum arquivo mostra o contrato do serviço):
    /// - os elementos do XML enviado levam os nomes das propriedades do modelo, em camelCase, sob a raiz
    ///   "alterarChassi" (AlteraChassiIoModel) ou "cancelarIncomingOrder" (incomingOrder, dealerNumber,
    ///   cpfCnpjCliente, usuario, motivo, descricaoMotivo);
    /// - o token é a credencial HTTP Basic ("Basic " + base64(usuario:senha)), pois nenhum arquivo indica
    ///   uma URL de token; vai no cabeçalho Authorization do POST (content type text/xml);
    /// - a resposta é lida pelo nome local dos elementos (mensagemRetorno, status, codigoRetorno, incomingOrder).
    /// </summary>
    public class IncomingOrderModulo : BaseModulo
    {
        public IncomingOrderModulo() : this(null)
        {
        }

        public IncomingOrderModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public string GerarXmlAlterarChassi(AlteraChassiIoModel modelo)
        {
            var documento = new XDocument(new XDeclaration("1.0", "UTF-8", null),
                new XElement("alterarChassi",
                    new XElement("incomingOrder", modelo.IncomingOrder),
                    new XElement("dealerNumber", modelo.DealerNumber),
                    new XElement("chassi", modelo.Chassi),
                    new XElement("cpfCnpjCliente", modelo.CpfCnpjCliente),
                    new XElement("justificativaMudancaChassi", modelo.JustificativaMudancaChassi),
                    new XElement("usuario", modelo.Usuario)));

            return documento.Declaration + documento.ToString(SaveOptions.DisableFormatting);
        }

        public string ObterToken(string usuario, string senha)
        {
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{usuario}:{senha}"));
        }

        /// <summary>
        /// Posts the XML and returns the reply's text as it came.
        /// </summary>
        public string Enviar(string url, string token, string xml)
        {
            using var client = new HttpClient();
            using var requisicao = new HttpRequestMessage(HttpMethod.Post, url);
            requisicao.Headers.TryAddWithoutValidation("Authorization", token);
            requisicao.Content = new StringContent(xml, Encoding.UTF8, "text/xml");

            var resposta = client.SendAsync(requisicao).GetAwaiter().GetResult();
            return resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Value of the first element of the reply with that local name (any namespace); null when
        /// there is none.
        /// </summary>
        public string ParseXml(string xml, string elemento)
        {
            var documento = XDocument.Parse(xml);
            return documento.Descendants().FirstOrDefault(e => e.Name.LocalName == elemento)?.Value;
        }

        public void GravarIncomingOrder(CriarIncomingOrderModel modelo, IDbTransaction transaction = null)
        {
            new VwbLogIncomingOrderModulo(DbContext).CriarRegistro(new VwbLogIncomingOrderModel
            {
                Empresa = modelo.Empresa,
                Revenda = modelo.Revenda,
                Proposta = modelo.Proposta,
                DtaEnvio = modelo.DtaEnvio,
                Tipo = modelo.Tipo,
                Status = modelo.Status,
                CodigoRetorno = modelo.CodigoRetorno,
                MensagemRetorno = modelo.MensagemRetorno,
                XmlEnvio = modelo.XmlEnvio,
                XmlRetorno = modelo.XmlRetorno,
                Chassi = modelo.Chassi,
                IncomingOrder = modelo.IncomingOrder
            }, transaction);
        }

        /// <summary>
        /// Cancels the proposal's pending ('P') Incoming Order at the factory. Returns "" when done
        /// (or when there is none pending), else the factory's message (status "E").
        /// </summary>
        public string CancelarIncomingOrder(int empresa, int revenda, int proposta, int motivo, string outroMotivo, IDbTransaction transaction = null)
        {
            VwbLogIncomingOrderModel pendente = new VwbLogIncomingOrderModulo(DbContext).PesquisarRegistro(empresa, revenda, proposta, "P", "", transaction).FirstOrDefault();
            if (pendente == null)
                return "";

            VeiPropostaCancelarIncomingOrderModel dados = new VeiPropostaModulo(DbContext).ObterDadosCancelarIncomingOrder(empresa, revenda, proposta, transaction);

            // Code 0 travels with the typed description; any other code with its description from
            // VWB_MOTIVO_INCOMING_ORDER.
            string descricaoMotivo = outroMotivo;
            if (motivo > 0)
            {
                VwbMotivoIncomingOrderModel motivoIncomingOrder = new VwbMotivoIncomingOrderModulo(DbContext).ObterRegistroVwbMotivoIncomingOrder(new VwbMotivoIncomingOrderBaseModel { Motivo = motivo }, transaction);
                descricaoMotivo = motivoIncomingOrder?.DesMotivo ?? outroMotivo;
            }

            var documento = new XDocument(new XDeclaration("1.0", "UTF-8", null),
                new XElement("cancelarIncomingOrder",
                    new XElement("incomingOrder", pendente.IncomingOrder),
                    new XElement("dealerNumber", dados?.NumeroDn),
                    new XElement("cpfCnpjCliente", dados?.CpfCliente),
                    new XElement("usuario", dados?.Usuario),
                    new XElement("motivo", motivo),
                    new XElement("descricaoMotivo", descricaoMotivo)));
            string xml = documento.Declaration + documento.ToString(SaveOptions.DisableFormatting);

            CredenciaisIncomingOrderModel credenciais = new VwbParametroModulo(DbContext).ObterCredenciaisIntegracaoIncomingOrder(empresa, revenda, transaction);
            string retorno = Enviar(credenciais.UrlWsIncomingOrder, ObterToken(credenciais.UsuarioIncomingOrder, credenciais.SenhaIncomingOrder), xml);
            if (string.IsNullOrEmpty(retorno))
                return string.Format("Não foi possível cancelar o Incoming Order {0}", pendente.IncomingOrder);

            string mensagemRetorno = ParseXml(retorno, "mensagemRetorno");
            string status = ParseXml(retorno, "status");

            GravarIncomingOrder(new CriarIncomingOrderModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                CodigoRetorno = Convert.ToInt32(ParseXml(retorno, "codigoRetorno")),
                Tipo = "C",
                Status = status,
                MensagemRetorno = mensagemRetorno,
                Chassi = pendente.Chassi,
                DtaEnvio = DateTime.Now,
                XmlEnvio = xml,
                XmlRetorno = retorno,
                IncomingOrder = pendente.IncomingOrder
            }, transaction);

            return status == "E" ? mensagemRetorno : "";
        }
    }
}
