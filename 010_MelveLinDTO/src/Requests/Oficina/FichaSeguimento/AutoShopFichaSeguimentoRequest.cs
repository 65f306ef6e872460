/*
 * Identifies a vehicle by plate and chassis together with company, dealership, user and an
 * optional customer; the plate-conflict request extends it.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class AutoShopFichaSeguimentoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }
        public int? Cliente { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
    }
}
