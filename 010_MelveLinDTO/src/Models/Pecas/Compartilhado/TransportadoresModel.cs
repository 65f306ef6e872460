/*
 * Describes one carrier entry: client code and name, optional pickup time, city and state.
 */
using System;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class TransportadoresModel
    {
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public DateTime? HorarioColeta { get; set; }
        public string Cidade { get; set; }
        public string Uf { get; set; }
    }
}
