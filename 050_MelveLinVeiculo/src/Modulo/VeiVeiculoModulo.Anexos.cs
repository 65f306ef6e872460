using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Vehicle attachments, kept as files like the proposal attachments (AnexoPropostaModulo):
    /// one folder per vehicle under the linked-documents directory of the company and dealer.
    /// </summary>
    public partial class VeiVeiculoModulo
    {
        public List<string> AbrirPastaAnexos(VeiVeiculoAnexoRequest request)
        {
            return new ManipulacaoDiretorios().ListarArquivosDiretorio(ObterDiretorioAnexos(request), ObterPastaAnexosVeiculo(request), request.CriarDiretorio);
        }

        public string InserirAnexo(VeiVeiculoAnexoRequest request)
        {
            return new ManipulacaoDiretorios().InserirArquivo(ObterDiretorioAnexos(request), ObterPastaAnexosVeiculo(request), request.Arquivos);
        }

        public string ExcluirAnexo(VeiVeiculoAnexoRequest request)
        {
            return new ManipulacaoDiretorios().ExcluirArquivo(ObterDiretorioAnexos(request), ObterPastaAnexosVeiculo(request), request.NomeArquivo);
        }

        public byte[] DownloadAnexo(VeiVeiculoAnexoRequest request)
        {
            return new ManipulacaoDiretorios().DownloadArquivo(ObterDiretorioAnexos(request), ObterPastaAnexosVeiculo(request), request.NomeArquivo);
        }

        /// <summary>
        /// One folder per vehicle, e.g. company 1, dealer 2, chassis 9BW... gives "1-2-9BW...".
        /// </summary>
        private static string ObterPastaAnexosVeiculo(VeiVeiculoAnexoRequest request)
        {
            return $"{request.Empresa}-{request.Revenda}-{request.Chassi}";
        }

        private static string ObterDiretorioAnexos(VeiVeiculoAnexoRequest request)
        {
            return new VeiParametroModulo().ObterParametro<string>(request.Empresa, request.Revenda, "DIR_PASTA_DOC_VINCULADO", null);
        }
    }
}
