/*
 * Customer records exchanged with the data lake. The DataAnnotations attributes only take effect
 * when a validator is run on the object. CustomersDataLakeModel holds one set of flat contact and
 * address fields, and its lists can carry several emails, phones and addresses.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// One entry of the Addresses list. Every field is an unchecked string with no length limit,
    /// including Zipcode, while the customer's flat Zipcode is an int.
    /// </summary>
    public class EnderecoDataLakeModel
    {
        public string AddressType { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string District { get; set; }
        public string State { get; set; }
        public string Street { get; set; }
        public string Zipcode { get; set; }
    }

    public class CustomersDataLakeModel
    {
        [Required]
        [MaxLength(length: 7)]
        public string Channel { get; set; }

        [Required]
        [MaxLength(length: 15)]
        public string Division { get; set; }

        [Required]
        [MaxLength(length: 2)]
        public string Country { get; set; }

        /// <summary>
        /// Range accepts 0 through 99999999, so a negative id or one with nine digits fails.
        /// Required never fails on a non-nullable int, so an unset id passes as 0.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage ="Campo pode ter no máximo de 8 digitos") ]
        public int DatabaseId { get; set; }

        [MaxLength(length: 150)]
        public string EMailTrabalho { get; set; }

        [MaxLength(length: 150)]
        public string EMailCasa { get; set; }


        [MaxLength(length: 15)]
        public string Rg { get; set; }

        /// <summary>
        /// Area code and number are kept apart and are nullable, so either can be absent. The
        /// numbers use long because int tops out at 2147483647.
        /// </summary>
        public int? DddTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? DddCelular { get; set; }
        public long? Celular { get; set; }
        public int? DddFax { get; set; }
        public long? Fax { get; set; }

        [Required]
        [MaxLength(length: 70)]
        public string Name { get; set; }

        [MaxLength(length: 101)]
        public string Street { get; set; }

        [MaxLength(length: 60)]
        public string Complement { get; set; }

        [MaxLength(length: 50)]
        public string District { get; set; }

        [MaxLength(length: 50)]
        public string City { get; set; }

        public int? Zipcode { get; set; }
        public int? Number { get; set; }

        [MaxLength(length: 2)]
        public string State { get; set; }

        /// <summary>
        /// Cnpj and Cpf have no length limit here, unlike the 14-character Cnpj in
        /// DadosDataLakeModel.
        /// </summary>
        public string Cnpj { get; set; }
        public string Cpf { get; set; }
        public DateTime? BirthDate { get; set; }

        public long? DriverLicense { get; set; }

        [MaxLength(length: 6)]
        public string Gender { get; set; }


        [MaxLength(length: 17)]
        public string EducationLevel { get; set; }

        [MaxLength(length: 30)]
        public string JobPosition { get; set; }


        [MaxLength(length: 9)]
        public string MaritalStatus { get; set; }
        public string Domain { get; set; }
        public string StoreBrand { get; set; }
        public string StoreCnpj { get; set; }

        /// <summary>
        /// These lists stay null unless the sender fills them.
        /// </summary>
        public List<string> Emails { get; set; }
        public List<string> Phones { get; set; }

        public List<EnderecoDataLakeModel> Addresses { get; set; }

    }
}
