/*
 * Groups the vehicle codes in Veiculos with one new Situacao and the Empresa they belong to.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AlteraSituacaoVeiculoModel
    {
        public List<string> Veiculos { get; set; }
        public string Situacao { get; set; }
        public int Empresa { get; set; }
    }
}
