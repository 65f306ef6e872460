using MelveLin.DTO.Models.SisLog;
using System;

namespace MelveLin.SisLog.Modulo
{
    /// <summary>
    /// Entries of the system log written on behalf of the screens.
    /// </summary>
    public class SisLogModulo
    {
        /// <summary>
        /// Records that the user enabled the service-order integration of the given type, with the
        /// database time of the change, in the log of the RENNOTIA service-order integration.
        /// </summary>
        public void GravarSisLogHabilitaOS(int empresa, int revenda, int usuario, DateTime? dataHora, string tipoIntegracao)
        {
            SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                Processo = EnumListaProcessos.IntegracaoOsRENNOTIA,
                Operacao = EnumListaOperacoes.Alterar,
                Descricao = $"Integração de O.S. [{tipoIntegracao}] habilitada pelo usuário {usuario} em {dataHora:dd/MM/yyyy HH:mm:ss}."
            }, EnumListaSeveridades.Notificacao);
        }
    }
}
