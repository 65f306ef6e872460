/*
 * Checks that BtnCheckInClickDownload refuses a file lying outside the check-in photo folders. The
 * List<string> reply names a new temporary folder, and the requested file exists elsewhere, yet
 * the module must throw "Arquivo não encontrado!".
 */
using System.Collections.Generic;
using System.IO;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// The check-in documents download (OrdemServicoModulo.BtnCheckInClickDownload).
    /// </summary>
    public class OrdemServicoCheckInTests
    {
        [Fact]
        public void A_file_outside_the_check_in_photo_folders_is_not_found()
        {
            var fotos = Directory.CreateTempSubdirectory().FullName;
            // GetTempFileName creates the file, so the refusal comes from where the file lies, not
            // from its absence.
            var fora = Path.GetTempFileName();
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<string>)] = new List<string> { fotos };
            var modulo = ContextoGravado.Modulo<OrdemServicoModulo>(contexto.Contexto);

            var erro = Assert.Throws<BeltaroException>(() => modulo.BtnCheckInClickDownload(fora));

            Assert.Equal("Arquivo não encontrado!", erro.Message);
            File.Delete(fora);
            Directory.Delete(fotos);
        }
    }
}
