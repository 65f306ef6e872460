/*
 * Only the constructor fills the object: it reads seven key parts from registroOriginal, then all
 * ten values from registroBase, so a recall can, for example, have SequenciaFinal widened from 500
 * to 800 while OriginalSequenciaFinal 500 still names the stored row.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VwbRecallUpdateModel : VwbRecallModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalCampanha { get; set; }
        public int OriginalSequenciaInicial { get; set; }
        public int OriginalSequenciaFinal { get; set; }
        public string OriginalModelo { get; set; }
        public int OriginalAno { get; set; }
        public string OriginalPlanta { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException before the object is returned.
        /// </summary>
        public VwbRecallUpdateModel(VwbRecallModel registroBase, VwbRecallBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalCampanha = registroOriginal.Campanha;
            OriginalSequenciaInicial = registroOriginal.SequenciaInicial;
            OriginalSequenciaFinal = registroOriginal.SequenciaFinal;
            OriginalModelo = registroOriginal.Modelo;
            OriginalAno = registroOriginal.Ano;
            OriginalPlanta = registroOriginal.Planta;
            // Key parts first, then the three non-key fields; a new property on VwbRecallModel
            // needs its own line here.
            Empresa = registroBase.Empresa;
            Campanha = registroBase.Campanha;
            SequenciaInicial = registroBase.SequenciaInicial;
            SequenciaFinal = registroBase.SequenciaFinal;
            Modelo = registroBase.Modelo;
            Ano = registroBase.Ano;
            Planta = registroBase.Planta;
            DesRecall = registroBase.DesRecall;
            Observacao = registroBase.Observacao;
            TipoCampanha = registroBase.TipoCampanha;
        }
    }
}
