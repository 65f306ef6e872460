/*
 * Returns a HabilitaBtnImport flag and a DBDatePicker that pairs an Enabled flag with a nullable
 * Date.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class MarcaExitResponseModel
    {
        public DBDatePicker ComponenteDatePicker { get; set; }
        public bool HabilitaBtnImport { get; set; }

    }

    public class DBDatePicker
    {
        public bool Enabled { get; set; }
        public DateTime? Date { get; set; }
    }
}
