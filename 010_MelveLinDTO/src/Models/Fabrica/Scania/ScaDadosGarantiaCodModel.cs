/*
 * Holds a warranty record using codes. It has the warranty id, type and maintenance codes, request
 * number, company, dealer and work order. It also carries the RR and warranty numbers, an optional
 * split flag and occurrence date, the customer phone and three single-char flags.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaCodModel
    {
        public int IdGarantia { get; set; }
        public string CodTipoGarantia { get; set; }
        public string CodManutencao { get; set; }
        public int NroSolicitacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        /// <summary>
        /// NroRr, NroRrOrigem and NroGarantia are strings here, while the brand model holds the
        /// same names as int.
        /// </summary>
        public string NroRr { get; set; }
        public string NroRrOrigem { get; set; }
        public string NroGarantia { get; set; }
        /// <summary>
        /// Desmembramento and DtaOcorrencia are nullable, while the three flags below are plain
        /// chars that read as '\0' when unset.
        /// </summary>
        public char? Desmembramento { get; set; }
        public DateTime? DtaOcorrencia { get; set; }
        public string TelefoneCliente { get; set; }
        public char EnvioGarantiaFabrica { get; set; }
        public char Reconsideracao { get; set; }
        public char OrigemCriacao { get; set; }
    }
}
