/*
 * Declares delete and save of a FinCoafDetalhamentoModel; only the save lets the transaction be
 * omitted, defaulting it to null.
 */
namespace MelveLin.Financeiro.Modulos;

using System.Data;
using MelveLin.DTO.Models.Financeiro;

public interface IFinCoafDetalhamentoModulo
{


    void ExcluirCoafDetalhamento(FinCoafDetalhamentoModel model, IDbTransaction transaction);

    void SalvarCoafDetalhamento(FinCoafDetalhamentoModel model, IDbTransaction transaction = null);
}
