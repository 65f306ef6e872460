namespace MelveLin.DTO.Models.Faturamento
{
    #region <Inclusões>
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    #endregion

    /// <summary>
    /// Frame base para cadastro/atualziação/exclusão do model principal de cliente (Cliente)
    /// </summary>
    public class FatCadastroClienteModel
    {
        /// <summary>
        /// Nome
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// DDD celular
        /// </summary>
        public int DDDCelular { get; set; }

        /// <summary>
        /// Celular
        /// </summary>
        public long Celular { get; set; }


        /// <summary>
        /// DDD telefone
        /// </summary>
        public int DDDTelefone { get; set; }

        /// <summary>
        /// Telefone
        /// </summary>
        public long Telefone { get; set; }


        /// <summary>
        ///E-mail casa
        /// </summary>
        public string EMailCasa { get; set; }


        /// <summary>
        /// E-mail trabalho
        /// </summary>
        public string EMailTrabalho { get; set; }


        /// <summary>
        /// Pessoa física ou jurídica
        /// </summary>
        public char Fisjur { get; set; }

        /// <summary>
        /// Cliente esterangeiro "S" ou "N"
        /// </summary>
        public char? ClienteEstrangeiro { get; set; }


        /// <summary>
        /// Logradouro
        /// </summary>
        public string Logradouro { get; set; }


        /// <summary>
        /// Bairro
        /// </summary>
        public string Bairro { get; set; }

        /// <summary>
        /// Município
        /// </summary>
        public string Municipio { get; set; }


        /// <summary>
        /// CEP
        /// </summary>
        public int CEP { get; set; }


        /// <summary>
        /// UF
        /// </summary>
        public string UF { get; set; }


        /// <summary>
        /// DDD comercial
        /// </summary>
        public int DDDComercial { get; set; }
        /// <summary>
        /// Telefone comercial
        /// </summary>
        public long TelefoneComercial { get; set; }


        /// <summary>
        /// Inscrição estadual
        /// </summary>
        public string InscricaoEstadual { get; set; }


        /// <summary>
        /// Nome do contato quando pessoa jurídica
        /// </summary>
        public string NomeContato { get; set; }


        /// <summary>
        /// CNPJ
        /// </summary>
        public string Cnpj { get; set; }


        /// <summary>
        /// CPF
        /// </summary>
        public string Cpf { get; set; }
    }
}
