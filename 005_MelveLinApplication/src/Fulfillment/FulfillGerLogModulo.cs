using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.Enums;

namespace MelveLin.Application.Fulfillment
{
    /// <summary>
    /// Log of the fulfillment invoice imports, kept in the system log (SisLog) under the process
    /// EnvioFulfillment with the operation of the note being imported. CarregaModuloLog takes the
    /// note's key and the dealership once per import; the records written afterwards carry them.
    /// </summary>
    public class FulfillGerLogModulo
    {
        private int? Empresa { get; set; }
        private int? Revenda { get; set; }
        private string ChaveNotaFiscal { get; set; }
        private string XmlNotaFiscal { get; set; }
        private EnumListaOperacoesFulfillment Operacao { get; set; } = EnumListaOperacoesFulfillment.Erro;

        /// <summary>
        /// The note is known by its access key (chNFe).
        /// </summary>
        public void CarregaModuloLog(string xmlContent, string chaveNotaFiscal, EnumListaOperacoesFulfillment operacao, PecParametroModel parametros)
        {
            XmlNotaFiscal = xmlContent;
            ChaveNotaFiscal = chaveNotaFiscal;
            Operacao = operacao;
            Empresa = parametros?.Empresa;
            Revenda = parametros?.Revenda;
        }

        /// <summary>
        /// A voided range has no access key: the issuer's CNPJ, series and first number stand for it.
        /// </summary>
        public void CarregaModuloLog(string xmlContent, long numeroNotaFiscal, string serie, string cnpj, EnumListaOperacoesFulfillment operacao, PecParametroModel parametros)
        {
            CarregaModuloLog(xmlContent, $"{cnpj}-{serie}-{numeroNotaFiscal}", operacao, parametros);
        }

        public void GravarLogSucesso(string mensagem)
        {
            SisLogSingleton.GravarLog(MontarLog(Operacao, $"{mensagem} [{ChaveNotaFiscal}] {Operacao.ObterDescricao()}"), EnumListaSeveridades.Sucesso);
        }

        /// <summary>
        /// The error text and the note's XML go into the details of the record.
        /// </summary>
        public void GravarLogErro(string mensagem, string erro, EnumListaOperacoesFulfillment operacao, string chaveNotaFiscal)
        {
            SisLogSingleton.GravarLogDetalhesAsync(
                MontarLog(operacao, $"{mensagem} [{chaveNotaFiscal}]: {erro}"),
                EnumListaSeveridades.Erro,
                new { Erro = erro, ChaveNotaFiscal = chaveNotaFiscal, Xml = XmlNotaFiscal }).Wait();
        }

        private SisLogBaseModel MontarLog(EnumListaOperacoesFulfillment operacao, string descricao)
        {
            return new SisLogBaseModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Processo = EnumListaProcessos.EnvioFulfillment,
                Operacao = (int)operacao,
                Descricao = descricao
            };
        }
    }
}
