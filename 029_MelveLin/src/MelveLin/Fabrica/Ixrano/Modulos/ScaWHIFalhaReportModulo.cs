/*
 * Records a failed WHI lot by first setting STATUS 2 on its SCA_OS_TRANSITO_WHI rows and then
 * writing an exception entry through SisLogSingleton.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Fabrica.Ixrano.Modulos;

public class ScaWhiFalhaReportModulo : BaseModulo
{
    public void ReportarFalha(Exception exception, string numeroLote, IDbTransaction transaction = null)
    {
        const string sqlReportarFalha = @"
                UPDATE SCA_OS_TRANSITO_WHI
                SET
                    STATUS = 2
                WHERE
                    NUMERO_LOTE = :NumeroLote
            ";

        // GetResult blocks until the update finishes, so it runs before the log call; if the
        // update throws, no log entry is written.
        base.DbContext.ExecuteCommandAsync(sqlReportarFalha, new { NumeroLote = numeroLote }, transaction).GetAwaiter().GetResult();

        SisLogSingleton.GravarLogExcecaoAsync(
            new SisLogBaseModel()
            {
                Descricao = "Erro na integração com WHI.",
                Processo = EnumListaProcessos.JornalProtocolado,
                Operacao = 3
            }, exception);
    }
}
