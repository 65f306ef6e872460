/*
 * Reports whether a department has a promotion and lists promoted stock items with their prices.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class PossuiPromocaoModel
    {
        public bool DepartamentoPromocao { get; set; }

        public List<PecItemPromocaoModel> ListaPecasPromocao { get; set; }
    }

    public class PecItemPromocaoModel
    {
        public int ItemEstoque { get; set; }
        public double PrecoPromocao { get; set; }
    }
}
