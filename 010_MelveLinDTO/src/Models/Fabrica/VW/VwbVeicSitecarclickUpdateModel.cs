/*
 * Its constructor fills Empresa, Veiculo and DataHora with the new values from registroBase, and
 * OriginalEmpresa, OriginalVeiculo and OriginalDataHora with those of registroOriginal. For
 * example, an original Veiculo "A" and a base Veiculo "B" give OriginalVeiculo "A" and Veiculo
 * "B".
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVeicSitecarclickUpdateModel: VwbVeicSitecarclickModel
{
    public int OriginalEmpresa { get; set; }
    public string OriginalVeiculo { get; set; }
    public DateTime? OriginalDataHora { get; set; }

    /// <summary>
    /// Both arguments are dereferenced, so a null one throws NullReferenceException. Only the six
    /// VwbVeicSitecarclickModel fields are read, so extra properties of a subclass such as
    /// ObservacaoCarClickModel are not copied.
    /// </summary>
    public VwbVeicSitecarclickUpdateModel(VwbVeicSitecarclickModel registroBase, VwbVeicSitecarclickBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalVeiculo = registroOriginal.Veiculo;
        Veiculo = registroBase.Veiculo;
        OriginalDataHora = registroOriginal.DataHora;
        DataHora = registroBase.DataHora;
        Usuario = registroBase.Usuario;
        Observacao = registroBase.Observacao;
        ExibeCarclick = registroBase.ExibeCarclick;
    }
}
