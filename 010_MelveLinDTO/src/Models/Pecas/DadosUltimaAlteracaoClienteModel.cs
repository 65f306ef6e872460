/*
 * Holds a nullable notification day count and a nullable date of the client's last change.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosUltimaAlteracaoClienteModel
{
    public Nullable<int> DiasNotificacao { get; set; }
    public Nullable<DateTime> DataUltimaAlteracao { get; set; }
}
