/*
 * Pairs the Marcas list with a StatusClass. Neither is initialized, so both start null until
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class RetornoServico5Class
    {
        public List<MarcasClass> Marcas { get; set; }
        public StatusClass Status { get; set; }
    }
}
