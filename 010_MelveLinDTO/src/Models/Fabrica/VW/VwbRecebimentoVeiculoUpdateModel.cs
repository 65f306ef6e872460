/*
 * Only the constructor fills the object: the stored Empresa, Revenda and Chassi go to Original*,
 * and every value, key included, comes from registroBase, so a corrected Chassi can replace the
 * stored one while OriginalChassi still names the stored row.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VwbRecebimentoVeiculoUpdateModel : VwbRecebimentoVeiculoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalChassi { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException; no object is returned.
        /// </summary>
        public VwbRecebimentoVeiculoUpdateModel(VwbRecebimentoVeiculoModel registroBase, VwbRecebimentoVeiculoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalChassi = registroOriginal.Chassi;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Chassi = registroBase.Chassi;
            // Non-key values; a property added to VwbRecebimentoVeiculoModel needs its own line
            // here or stays at its default.
            DtaChegada = registroBase.DtaChegada;
            AnoFabricacao = registroBase.AnoFabricacao;
            AnoModelo = registroBase.AnoModelo;
            Combustivel = registroBase.Combustivel;
            Cor = registroBase.Cor;
            DtaTransmissao = registroBase.DtaTransmissao;
            Modelo = registroBase.Modelo;
            NumTransmissao = registroBase.NumTransmissao;
            Transmitir = registroBase.Transmitir;
        }
    }
}
