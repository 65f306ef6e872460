/*
 * Query keys Empresa and Revenda, plus an optional order number and plate, none of them validated.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaOSParadaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public int? NroOs { get; set; }
        public string Placa { get; set; }

    }
}
