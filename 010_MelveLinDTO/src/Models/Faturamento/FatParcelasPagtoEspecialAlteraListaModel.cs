/*
 * Bundles one Empresa and Condicao with a nullable list of parcela records, without validation.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatParcelasPagtoEspecialAlteraListaModel {

    public int Empresa { get; set; }

    public int Condicao { get; set; }

    public List<FatParcelasPagtoEspecialModel>? ListaParcelas { get; set; }
}
