/*
 * Pairs new parcela values with the identifiers of the existing record, either through the
 * constructor or as the two nullable parts of the wrapper type.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatParcelasPagtoEspecialUpdateModel : FatParcelasPagtoEspecialModel {

    public int OriginalEmpresa { get; set; }

    public int OriginalCondicao { get; set; }

    public int? OriginalParcela { get; set; }

    /// <summary>
    /// The Original* fields come from registroOriginal and the rest from registroBase, and a null
    /// argument throws NullReferenceException.
    /// </summary>
    public FatParcelasPagtoEspecialUpdateModel(FatParcelasPagtoEspecialModel registroBase, FatParcelasPagtoEspecialBaseModel registroOriginal) {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;

        OriginalCondicao = registroOriginal.Condicao;
        Condicao = registroBase.Condicao;

        OriginalParcela = registroOriginal.Parcela;
        Parcela = registroBase.Parcela;

        PerAmortEspecial = registroBase.PerAmortEspecial;
    }
}

public class FatParcelasPagtoEspecialEstruturaUpdateModel {
    public FatParcelasPagtoEspecialModel? NovosDadosRegistro { get; set; }

    public FatParcelasPagtoEspecialBaseModel? IdentificadorRegistro { get; set; }
}
