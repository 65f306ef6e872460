/*
 * Flattens a new kit row and the key of the row it replaces into one object. The Original members
 * hold the old Kit, Empresa and ItemEstoque, and the inherited members hold the new key and
 * values. There is no parameterless constructor, so each instance is built from the same two types
 * PecPecasKitEstruturaUpdateModel carries.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecasKitUpdateModel : PecPecasKitModel
    {
        public int OriginalKit { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalItemEstoque { get; set; }

        public PecPecasKitUpdateModel(
            PecPecasKitModel registroBase,
            PecPecasKitBaseModel registroOriginal
        )
            : base()
        {
            this.OriginalKit = registroOriginal.Kit;
            this.Kit = registroBase.Kit;

            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalItemEstoque = registroOriginal.ItemEstoque;
            this.ItemEstoque = registroBase.ItemEstoque;

            this.Quantidade = registroBase.Quantidade;
            this.ValUnitario = registroBase.ValUnitario;
            this.ValDescontoMps = registroBase.ValDescontoMps;
            this.CodigoPacote = registroBase.CodigoPacote;
            this.PerDesconto = registroBase.PerDesconto;
            this.Coeficiente = registroBase.Coeficiente;
        }
    }
}
