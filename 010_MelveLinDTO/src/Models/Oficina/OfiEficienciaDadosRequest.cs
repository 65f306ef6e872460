/*
 * Filter of the mechanic efficiency query: the chosen months, a mechanic code, a department
 * selection and a flag to leave third-party services out.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosRequest
    {
        public OfiEficienciaDadosRequestMeses Meses { get; set; } = new OfiEficienciaDadosRequestMeses();
        public string CodigoMecanico { get; set; }
        public string SelRegistroDepartamento { get; set; }
        public bool NaoConsiderarServicosTerceiros { get; set; }
    }

    /// <summary>
    /// The months chosen on the efficiency query: only work orders issued in a chosen month are listed.
    /// </summary>
    public class OfiEficienciaDadosRequestMeses
    {
        /// <summary>
        /// Holds one flag per calendar month with no year; all of them start false, so each chosen
        /// month must be set to true explicitly.
        /// </summary>
        public bool Janeiro { get; set; }
        public bool Fevereiro { get; set; }
        public bool Marco { get; set; }
        public bool Abril { get; set; }
        public bool Maio { get; set; }
        public bool Junho { get; set; }
        public bool Julho { get; set; }
        public bool Agosto { get; set; }
        public bool Setembro { get; set; }
        public bool Outubro { get; set; }
        public bool Novembro { get; set; }
        public bool Dezembro { get; set; }
    }
}
