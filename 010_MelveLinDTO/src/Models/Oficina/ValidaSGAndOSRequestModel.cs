namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Valida SG and OS
    /// </summary>
    public class ValidaSGAndOSRequestModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Tipo garantia
        /// </summary>
        public int? TipoGarantia { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        public int NroOs { get; set; }

        /// <summary>
        /// Marca
        /// </summary>
        public string Marca { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        public int? NroLancamento { get; set; }
    }
}
