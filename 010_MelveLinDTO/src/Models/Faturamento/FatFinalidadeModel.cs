using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatFinalidadeModel
    {
        /// <summary>Código</summary>
        /// <example>Teste</example>
        public string Codigo { get; set; }

        /// <summary>Descrição</summary>
        /// <example>Teste</example>
        public string Descricao { get; set; }

        /// <summary>Aceita SMS</summary>
        /// <example>Teste</example>
        public char? AceitaSMS { get; set; }

        /// <summary>Aceita Email</summary>
        /// <example>Teste</example>
        public char? AceitaEmail { get; set; }

        /// <summary>Aceita Mala Direta</summary>
        /// <example>Teste</example>
        public char? AceitaMalaDireta { get; set; }

        /// <summary>Aceita Comunicação</summary>
        /// <example>Teste</example>
        public char? AceitaComunicacao { get; set; }

        /// <summary>Aceita Contato Flychat</summary>
        /// <example>Teste</example>
        public char? AceitaContatoFlychat { get; set; }
    }
}
