/*
 * Returns a fixed asset's situation as one char for a given movement date, keyed by bem and
 * agregado.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;

namespace MelveLin.DTO.Interfaces.Contabilidade.AtivoFixo
{
    public interface IAfxBaixaModulo
    {
        char ObterSituacaoBem(int empresa, int revenda, long bem, int agregado, DateTime dtaMovimento, IDbTransaction transaction = null);
    }
}
