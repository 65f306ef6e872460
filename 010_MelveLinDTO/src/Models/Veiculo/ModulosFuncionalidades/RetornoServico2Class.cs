/*
 * Pairs a list of CoresClass entries with a StatusClass. Neither is initialized, so both start
 * null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class RetornoServico2Class
    {
        public List<CoresClass> Cores { get; set; }
        public StatusClass Status { get; set; }

    }
}
