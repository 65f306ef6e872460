/*
 * Exercises ScaParametroService.VerificaParametrosCores, which either returns normally or throws a
 * BeltaroException whose message names the problems. A null model or a disabled integration
 * produces a single message. An enabled model is checked field by field, the SFTP fields only when
 * validaSftp is true, and every missing field is joined into one newline-separated message.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The Scania CORES settings every Cores file job checks first: what is required, with and without SFTP.</summary>
    public class ScaParametrosCoresTests
    {
        /// <summary>
        /// ThrowsAny accepts BeltaroException or any subclass, so these checks do not depend on the
        /// exact exception type thrown.
        /// </summary>
        private static BeltaroException Erro(ScaParametroModel parametros, bool validaSftp) =>
            Assert.ThrowsAny<BeltaroException>(() => new ScaParametroService().VerificaParametrosCores(parametros, validaSftp));

        [Fact]
        public void Missing_or_disabled_integration_is_the_only_message()
        {
            Assert.Equal("Parâmetros do CORES não configurados.", Erro(null, true).Message);

            var desligado = Erro(new ScaParametroModel { UtilizaIntegracaoCores = 'N' }, true);
            Assert.Equal("Integração cores não está habilitado.", desligado.Message);
            Assert.Equal(412, desligado.GetStatusCode());
        }

        [Fact]
        public void Sftp_settings_are_required_only_when_the_job_uses_sftp()
        {
            var vazio = new ScaParametroModel { UtilizaIntegracaoCores = 'S' };
            string[] locais =
            {
                "Não encontrou 'Diretório de entrada - Arquivos lidos' nos parametros CORES.",
                "Não encontrou 'Diretório de saída de arquivos' nos parametros CORES.",
                "Não encontrou 'Diretório de entrada de arquivos' nos parametros CORES."
            };

            // Without SFTP, only the three local directory messages appear, and in exactly this
            // order.
            Assert.Equal(string.Join(Environment.NewLine, locais), Erro(vazio, false).Message);

            var comSftp = Erro(vazio, true).Message.Split(Environment.NewLine);
            // With SFTP, the same empty model yields ten lines: the seven SFTP messages come
            // first, with the user at index 0 and the port at index 2, followed by the three local
            // messages at indexes 7 to 9.
            Assert.Equal(10, comSftp.Length);
            Assert.Equal("Não encontrou 'Usuário' nos parametros CORES.", comSftp[0]);
            Assert.Equal("Não encontrou 'Porta' nos parametros CORES.", comSftp[2]);
            Assert.Equal(locais, comSftp[7..]);

            var completo = new ScaParametroModel
            {
                UtilizaIntegracaoCores = 'S', UsuarioSftp = "u", SenhaSftp = "s", PortaComunicacaoSftp = 22, CaminhoSftp = "sftp.host",
                DiretorioSaidaSftp = "/out", DiretorioEntradaSftp = "/in", DiretorioSaidaSftpEnviados = "/out/ok",
                DiretorioEntradaSftpLidos = "/in/ok", DiretorioCoresSaida = "saida", DiretorioCoresEntrada = "entrada"
            };
            new ScaParametroService().VerificaParametrosCores(completo, true);   // nothing missing: no error
        }
    }
}
