using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca;
using System.IO;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Local files of the Scania Cores exchange: their header data, and where they go once
    /// processed (read folder, or the SCA_ERRO_ mark when the processing failed).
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

        /// <summary>
        /// Prefix a Cores file gets when its processing failed; ListaArquivosErro lists the files
        /// carrying it, and a manual reprocessing takes it off again.
        /// </summary>
        private const string PrefixoErro = "SCA_ERRO_";

        /// <summary>
        /// Moves the file to destino, replacing a file of that name; nothing to do when both are
        /// the same path.
        /// </summary>
        public void MoveArquivo(string origem, string destino)
        {
            if (string.Equals(Path.GetFullPath(origem), Path.GetFullPath(destino)))
                return;

            var diretorio = Path.GetDirectoryName(destino);
            if (!string.IsNullOrEmpty(diretorio))
                Directory.CreateDirectory(diretorio);
            File.Move(origem, destino, true);
        }

        /// <summary>
        /// The UNH header (first line) of a Cores file: the dealer number (DN) and the document the
        /// file carries (ENVNAT...), the six characters from position 8.
        /// </summary>
        public ScaHeaderCoresModel RetornaHeaderUNH(StreamReader arquivo)
        {
            var linha = arquivo.ReadLine();
            if (linha == null || !linha.StartsWith("UNH"))
                throw new BeltaroException("Seção UNH não encontrada, verificar arquivo");

            var unh = new ScaSegmentoUnhModel(linha);
            return new ScaHeaderCoresModel
            {
                NumeroDn = unh.NumeroDn,
                NomeArquivoHeader = linha.Substring(8, 6).Trim()
            };
        }

        /// <summary>
        /// The issue date and time of the file from its BGM segment (the line after the UNH header),
        /// as written there (YYMMDDhhmmsscc).
        /// </summary>
        public string RetornaDatasBGM(StreamReader arquivo)
        {
            var linha = arquivo.ReadLine();
            if (linha == null || !linha.StartsWith("BGM"))
                throw new BeltaroException("Seção BGM não encontrada, verificar arquivo");

            return new ScaSegmentoBgmModel(linha).DataHora;
        }

        /// <summary>
        /// Marks a file whose processing failed by renaming it, in its folder, with the SCA_ERRO_
        /// prefix.
        /// </summary>
        public void RenomeiaArquivoErroProcessamento(ScaArquivoModel arquivo)
        {
            if (arquivo.ArquivoNome.StartsWith(PrefixoErro))
                return;

            var origem = Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, arquivo.ArquivoNome);
            MoveArquivo(origem, Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, PrefixoErro + arquivo.ArquivoNome));
            arquivo.ArquivoNome = PrefixoErro + arquivo.ArquivoNome;
        }

        /// <summary>
        /// Takes the SCA_ERRO_ prefix off a failed file (renaming it in its folder) so it can be
        /// processed again; a file without the prefix comes back as it is.
        /// </summary>
        public ScaArquivoModel RenomeiaArquivoTiraPrefixoErro(ScaArquivoModel arquivo)
        {
            if (arquivo?.ArquivoNome == null || !arquivo.ArquivoNome.StartsWith(PrefixoErro))
                return arquivo;

            var nome = arquivo.ArquivoNome.Substring(PrefixoErro.Length);
            MoveArquivo(Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, arquivo.ArquivoNome), Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, nome));
            return new ScaArquivoModel { ArquivoDiretorio = arquivo.ArquivoDiretorio, ArquivoNome = nome };
        }
    }
}
