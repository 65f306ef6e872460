/*
 * Declares logging an identification, result and error, and fetching a named service's last
 * execution DateTime.
 */
namespace MelveLin.Geral.Modulos;

using System;
using MelveLin.DTO.Models.Geral;

public interface IGerMonitoramentoServicoModulo
{
    void GravaLog(string Identificacao, string Resultado, string Erro);

    DateTime GetDtaUltimaExecucao(string service);
}
