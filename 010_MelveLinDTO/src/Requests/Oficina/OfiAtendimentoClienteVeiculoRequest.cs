/*
 * Names a customer and a vehicle, given by chassis, model and int mileage, for the attendance
 * identified by company, dealership and contact.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class OfiAtendimentoClienteVeiculoRequest
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }

        public int Cliente { get; set; }

        public string Chassi { get; set; }

        public string Modelo { get; set; }

        public int Kilometragem { get; set; }
    }
}
