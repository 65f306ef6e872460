/*
 * Carries the AtivoPassivo and Origem character codes, the chassis, OS service type, vehicle type,
 * customer and OS number used to record a contact.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GravaContatoPosVendaRequest
    {
        public char? AtivoPassivo { get; set; }

        public char? Origem { get; set; }

        public string Chassi { get; set; }

        public string TipoServicoOS { get; set; }

        public string TipoVeiculo { get; set; }

        public int Cliente { get; set; }

        public int NroOs { get; set; }
    }
}
