/*
 * Holds a warranty record by brand. It uses the same names as the code-based model but different
 * types, and adds Marca and IdTipoGarantia.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaMarcaModel
    {
        /// <summary>
        /// CodManutencao and CodTipoGarantia are int here but strings in the code-based model, so
        /// text codes cannot pass between the two without conversion.
        /// </summary>
        public int CodManutencao { get; set; }
        public int CodTipoGarantia { get; set; }
        /// <summary>
        /// The flags are strings here instead of chars, and DtaOcorrencia is non-nullable, so an
        /// absent date reads as DateTime.MinValue.
        /// </summary>
        public string Desmembramento { get; set; }
        public DateTime DtaOcorrencia { get; set; }
        public int Empresa { get; set; }
        public string EnvioGarantiaFabrica { get; set; }
        public int IdGarantia { get; set; }
        public int IdTipoGarantia { get; set; }
        public string Marca { get; set; }
        public int NroGarantia { get; set; }
        public int NroOs { get; set; }
        public int NroRr { get; set; }
        public int NroRrOrigem { get; set; }
        public string Reconsideracao { get; set; }
        public int Revenda { get; set; }
        public string TelefoneCliente { get; set; }
    }
}
