/*
 * Sets STATUS 1 and stamps DATA_HORA on every SCA_OS_TRANSITO_WHI row whose NUMERO_LOTE is in the
 * given list, all in one command.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Fabrica.Ixrano.Modulos;

public class ScaWHIAtualizarRegistrosModulo : BaseModulo
{
    public void AtualizarRegistros(List<string> lotes)
    {
        const string sql = @"
                UPDATE
                    SCA_OS_TRANSITO_WHI
                SET
                    STATUS = 1,
                    DATA_HORA = :DataHoraAtual
                WHERE
                    NUMERO_LOTE IN :Lotes;";
        
        // DateTime.Now is read once, so every matched lot gets the same local timestamp.
        base.DbContext.ExecuteCommand(sql, new { DataHoraAtual = DateTime.Now, Lotes = lotes });
    }
}
