/*
 * Pairs a list of AcessoriosClass entries with a StatusClass. Neither is initialized, so both
 * start null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class RetornoServico3Class
    {
        public List<AcessoriosClass> Acessorios { get; set; }
        public StatusClass Status { get; set; }
    }
}
