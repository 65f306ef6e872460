/*
 * Holds a total count of similar records and a list of customers. Each customer entry carries its
 * own similar-record count, name, tax id, delivery address and phone numbers.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Geral
{
    public class ClientesFichasSimilaresResult
    {
        public int TotalFichasSimilares { get; set; }
        /// <summary>
        /// No initializer creates this list, so it stays null until the producer assigns one.
        /// </summary>
        public List<DadosClientesFichasSimilaresModel> Clientes { get; set; }
    }
    public class DadosClientesFichasSimilaresModel
    {
        public int QtdFichasSimilares { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string MunicipioEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string CgcCpf { get; set; }
        public string LogradouroEntrega { get; set; }
        public string Telefone { get; set; }
        public string Fax { get; set; }
        public string Celular { get; set; }
    }
}
