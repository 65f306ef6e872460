/*
 * Returns owner record data for an evaluation, looked up by plate and chassi.
 */
using System.Data;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Interfaces
{
    public interface IOfiFichaProprietarioModulo
    {
        DadosFichaProprietarioAvaliacao RetornaDadosFichaProprietarioAvaliacao(string placa, string chassi, IDbTransaction transaction = null);
    }
}
