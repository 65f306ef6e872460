/*
 * Flattened contact view serialized with Newtonsoft.Json, plus a small Tipo/Descricao pair for
 * decision-level lists.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteContatoSimplesModel
    {
        public int Cliente { get; set; }
        public int NroContato { get; set; }
        public int Ordem { get; set; }
        public string Nome { get; set; }
        public string Cargo { get; set; }
        public string Departamento { get; set; }
        public string Email { get; set; }
        public int? Ramal { get; set; }
        public int? DddTelefone { get; set; }
        public Int64? Telefone { get; set; }
        public int? DddCelular { get; set; }
        public Int64? Celular { get; set; }
        public DateTime? DtaNascimento { get; set; }
        public char? NivelDecisao { get; set; }
        public string TimeContato { get; set; }
        public string Hobby { get; set; }
        public char? Sexo { get; set; }

        /// <summary>
        /// Raw flag hidden from Newtonsoft.Json, so clients see only the bool Excluido and cannot
        /// set this value through JSON.
        /// </summary>
        [JsonIgnore]
        public char? ExcluidoBD { get; set; }

        /// <summary>
        /// Only 'S' counts as deleted. Null defaults to 'N' and yields false, as do 'N' and
        /// lowercase 's'. Being get-only, this value is written to JSON but never read back.
        /// </summary>
        public bool Excluido { get { return ExcluidoBD.GetValueOrDefault('N') == 'S'; } }
    }

    public class ListaNivelDecisaoResult
    {
        public char? Tipo { get; set; }
        public string Descricao { get; set; }
    }
}
