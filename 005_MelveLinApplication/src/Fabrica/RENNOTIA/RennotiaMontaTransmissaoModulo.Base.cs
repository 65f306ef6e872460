using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Text;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    /// <summary>
    /// State shared by the transmission files of one run: the layout records, the lines of the file
    /// being built, the log returned to the screen and the RENNOTIA parameters of the empresa/revenda.
    /// </summary>
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        private readonly LayoutModulo layout = new LayoutModulo();
        private readonly StringBuilder rows = new StringBuilder();
        private readonly LogExecucaoMontagemArquivoTransmissaoResult logExecucao = new LogExecucaoMontagemArquivoTransmissaoResult
        {
            Logs = new List<LogExecucaoMntArqTransmissaoModel>()
        };
        private readonly RENNOTIAParametroModulo rennotiaParametroModulo;
        private readonly GerRevendaModulo gerRevendaModulo;
        private RennotiaSgV2500Modulo rennotiaSgV2500Modulo;
        private RennotiaParametroModel rennotiaParametro;

        public RennotiaMontaTransmissaoModulo()
        {
            rennotiaParametroModulo = new RENNOTIAParametroModulo(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
        }

        /// <summary>
        /// Loads the RENNOTIA parameters of the empresa/revenda read while the lines are built.
        /// </summary>
        private void SetRennotiaParametro(int empresa, int revenda)
        {
            rennotiaParametro = rennotiaParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda
            });
        }

        /// <summary>
        /// The lines built so far, as the base64 of their UTF-8 bytes.
        /// </summary>
        private string ObterArquivoBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(rows.ToString()));
        }

        /// <summary>
        /// Records the file generated for the empresa/revenda, with its kind (PED, MEF, CUPOM_REVISAO,
        /// RECOMPRA...) and name.
        /// </summary>
        private void AdicionaArquivoControle(int empresa, int revenda, string tipoArquivo, string nomeArquivo)
        {
            DbContext.Execute(@"INSERT INTO RENNOTIA_ARQUIVO_CONTROLE (EMPRESA, REVENDA, TIPO_ARQUIVO, NOME_ARQUIVO, DTA_GERACAO)
                                VALUES (:Empresa, :Revenda, :TipoArquivo, :NomeArquivo, :DtaGeracao)",
                new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    TipoArquivo = tipoArquivo,
                    NomeArquivo = nomeArquivo,
                    DtaGeracao = DateTime.Now
                });
        }
    }
}
