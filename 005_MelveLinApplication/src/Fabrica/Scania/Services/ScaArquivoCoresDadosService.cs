using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca;
using System.IO;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Local files of the Scania Cores exchange once processed.
    /// </summary>
    public class ScaArquivoCoresDadosService
    {
        private readonly ScaParametroService scaParametroService = new ScaParametroService();

        /// <summary>
        /// Moves a processed incoming file to the branch's "read" folder
        /// (DiretorioEntradaSftpLidos), replacing a file of the same name there.
        /// </summary>
        public void CopiaArquivoLidos(ScaArquivoModel arquivo, ScaParametroBaseModel parametro)
        {
            var parametroRevenda = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = parametro.Empresa, Revenda = parametro.Revenda });

            if (string.IsNullOrEmpty(parametroRevenda?.DiretorioEntradaSftpLidos))
                throw new BeltaroException("Parâmetro Cores Diretório de Entrada Lidos não cadastrado", "", null, 412);

            var origem = Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, arquivo.ArquivoNome);
            var destino = new SegurancaArquivos(parametroRevenda.DiretorioEntradaSftpLidos, arquivo.ArquivoNome);

            if (!(destino.IsValid ?? false))
                return;

            Directory.CreateDirectory(parametroRevenda.DiretorioEntradaSftpLidos);
            File.Copy(origem, destino.CaminhoSeguro, true);
            File.Delete(origem);
        }
    }
}
