/*
 * Collects in one object the key held by registroOriginal and the full new values from
 * registroBase. The three Original properties take PeriodoTroca, Empresa and Revenda from
 * registroOriginal. Every inherited property takes registroBase's value.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacPeriodoTrocaUpdateModel : CacPeriodoTrocaModel
    {
        public int OriginalPeriodoTroca { get; set; }

        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        // Constructor that accepts 2 arguments
        public CacPeriodoTrocaUpdateModel(CacPeriodoTrocaModel registroBase, CacPeriodoTrocaBaseModel registroOriginal)
        {
            // registroOriginal is read first, so a null there throws before any assignment.
            // Example: with PeriodoTroca 10 in registroOriginal and 12 in registroBase,
            // OriginalPeriodoTroca becomes 10 and PeriodoTroca 12.
            this.OriginalPeriodoTroca = registroOriginal.PeriodoTroca;
            this.PeriodoTroca = registroBase.PeriodoTroca;
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.DesPeriodo = registroBase.DesPeriodo;
            this.Marca = registroBase.Marca;
            this.Modelo = registroBase.Modelo;
            this.Familia = registroBase.Familia;
            this.FamiliaGrupo = registroBase.FamiliaGrupo;
            this.TipoPeriodo = registroBase.TipoPeriodo;
            this.Periodo = registroBase.Periodo;
            this.VerificaKmVeiculo = registroBase.VerificaKmVeiculo;
        }
    }
}
