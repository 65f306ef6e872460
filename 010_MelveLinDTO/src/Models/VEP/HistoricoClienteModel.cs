/*
 * One entry of a client's contact history. It holds the company, dealer, contact and client keys,
 * dates, users, descriptions and status, plus two single-character codes checked by regular
 * expression. DescricaoTipo turns AgendaTipoProv into readable text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class HistoricoClienteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string DescricaoFormaContato { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// DataProvidencia is always present by type, while DataNovoContato is nullable.
        /// </summary>
        public DateTime DataProvidencia { get; set; }
        public int CodigoUsuario { get; set; }
        public DateTime? DataNovoContato { get; set; }
        public string Usuario { get; set; }
        /// <summary>
        /// The pattern accepts exactly one character from the listed set; a null value skips
        /// validation.
        /// </summary>
        [RegularExpression("[VOPATR21M]", ErrorMessage = "V --> Proposta Veículo O --> Abertura de O.S. P --> Atend. Balcão A --> Agendamento/Atendimento Oficina T --> Venda Perdida R --> Inclusão Ciclo 2 --> Agend. Lembrado 1 --> Agend. Confirmado M --> Atendimento")]
        public char? AgendaTipoProv { get; set; }
        /// <summary>
        /// Maps each accepted code to the same text used in the validation message. A null or
        /// unlisted char returns null; for example, 'X' gives null.
        /// </summary>
        public string DescricaoTipo => AgendaTipoProv switch
        {
            'V' => "Proposta Veículo",
            'O' => "Abertura de O.S.",
            'P' => "Atend. Balcão",
            'A' => "Agendamento/Atendimento Oficina",
            'T' => "Venda Perdida",
            'R' => "Inclusão Ciclo",
            '2' => "Agend. Lembrado",
            '1' => "Agend. Confirmado",
            'M' => "Atendimento",
            _ => null
        };
        /// <summary>
        /// Origem is non-nullable, so a default '\0' char does not match this pattern and fails
        /// when validated.
        /// </summary>
        [RegularExpression("[CEGMOPRSTVK]", ErrorMessage = "C --> Consórcio  E --> Entradas G --> Seguro M --> Manual  O --> Oficina P --> Peças  R --> Revisão S --> Pesquisa Satisfação T --> Telefone V --> Veículos K --> Atualização de KM")]
        public char Origem { get; set; }
        public string UsuarioEncaminhado { get; set; }
        public string DescricaoProvidencia { get; set; }
        public string NomeAbreviado { get; set; }
        public string Identificacao { get; set; }
        public string DescricaoMotivo { get; set; }
        public string Situacao { get; set; }
    }
}
