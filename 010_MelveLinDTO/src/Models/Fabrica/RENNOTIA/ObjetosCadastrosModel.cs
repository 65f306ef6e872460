/*
 * Bundles registration DTOs into one object: one account, a contact list, a CnpjReceita record,
 * secondary CNAE entries, the shareholder list and a business group, with no logic of its own.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ObjetosCadastrosModel
    {
        public AccountDto Account { get; set; }
        public List<ContactDto> ListContact { get; set; }
        public CnpjReceitaDto CnpjReceita { get; set; }
        public List<CnaeSecundarioDto> CnaeSecundario { get; set; }
        public List<QuadroSocietarioDto> ListQuadroSocietario { get; set; }
        public BusinessGroupDto GrupoEmpresarial { get; set; }
    }
}
