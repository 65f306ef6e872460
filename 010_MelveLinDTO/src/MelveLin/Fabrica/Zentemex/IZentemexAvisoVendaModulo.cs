/*
 * Declares an existence check by company and vehicle, plus update and insert from a
 * ZentemexAvisoVendaModel, all taking the caller's IDbTransaction.
 */
namespace MelveLin.Fabrica.Zentemex;

using System.Data;
using MelveLin.DTO.Models.Fabrica.Zentemex;

public interface IZentemexAvisoVendaModulo
{
    void AtualizarAvisoVenda(ZentemexAvisoVendaModel model, IDbTransaction transaction);

    bool ExisteAvisoVenda(int empresa, string veiculo, IDbTransaction transaction);

    void IncluirAvisoVenda(ZentemexAvisoVendaModel model, IDbTransaction transaction);
}
