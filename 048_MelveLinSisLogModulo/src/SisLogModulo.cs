using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.SisLog.Modulo
{
    /// <summary>
    /// Entries of the system log written on behalf of the screens.
    /// </summary>
    public class SisLogModulo : BaseModulo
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

        /// <summary>
        /// Disables the service-order integration of the given type: removes the entries that
        /// GravarSisLogHabilitaOS wrote for it in the company and dealership.
        /// </summary>
        public void DeletarSisLogDesabilitaOS(int empresa, int revenda, string tipoIntegracao)
        {
            var marca = $"Integração de O.S. [{tipoIntegracao}] habilitada";
            var sequencias = ObterEntradas(empresa, revenda, EnumListaProcessos.IntegracaoOsRENNOTIA, EnumListaOperacoes.Alterar)
                .Where(x => x.Descricao != null && x.Descricao.StartsWith(marca))
                .Select(x => x.Sequencia)
                .ToList();

            ApagarEntradas(sequencias);
        }

        /// <summary>
        /// Records that the user enabled the integration of the service orders with the MBCV
        /// satisfaction survey of RENNOTIA.
        /// </summary>
        public void GravarSisLogHabilitaMbvc(int empresa, int revenda, int usuario)
        {
            SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                Processo = EnumListaProcessos.IntegracaoOSMBCVRennotia,
                Operacao = (int)EnumListaOperacoesEnviaOSMbcvRennotia.HabilitaIntegracaoOSMbcvRennotia,
                Descricao = $"Integração de O.S. com a pesquisa MBCV habilitada pelo usuário {usuario}."
            }, EnumListaSeveridades.Notificacao);
        }

        /// <summary>
        /// Disables the MBCV survey integration: removes the entries GravarSisLogHabilitaMbvc wrote
        /// for the company and dealership.
        /// </summary>
        public void DeletarSisLogDesabilitaMbvc(int empresa, int revenda)
        {
            var sequencias = ObterEntradas(empresa, revenda, EnumListaProcessos.IntegracaoOSMBCVRennotia, (int)EnumListaOperacoesEnviaOSMbcvRennotia.HabilitaIntegracaoOSMbcvRennotia)
                .Select(x => x.Sequencia)
                .ToList();

            ApagarEntradas(sequencias);
        }

        private List<SisLogModel> ObterEntradas(int empresa, int revenda, EnumListaProcessos processo, int operacao)
        {
            return DbContext.ObterLista<SisLogModel>(@"SELECT SEQUENCIA Sequencia, DESCRICAO Descricao
                                                         FROM SIS_LOG
                                                        WHERE EMPRESA = :Empresa
                                                          AND REVENDA = :Revenda
                                                          AND PROCESSO = :Processo
                                                          AND OPERACAO = :Operacao",
                new { Empresa = empresa, Revenda = revenda, Processo = (int)processo, Operacao = operacao });
        }

        private void ApagarEntradas(List<long> sequencias)
        {
            if (sequencias.Count == 0)
                return;

            DbContext.Execute("DELETE FROM SIS_LOG_EXCECAO WHERE SEQUENCIA IN :Sequencias", new { Sequencias = sequencias });
            DbContext.Execute("DELETE FROM SIS_LOG_JSON WHERE SEQUENCIA IN :Sequencias", new { Sequencias = sequencias });
            DbContext.Execute("DELETE FROM SIS_LOG WHERE SEQUENCIA IN :Sequencias", new { Sequencias = sequencias });
        }
    }
}
