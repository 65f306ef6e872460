/*
 * Reads the registration data of the customer behind a CRM contact. The contact's proposal decides
 * which customer is read, and the individual-person and company tables add document numbers and
 * dates. The whole query is built as one string and passed to the shared Conexao instance, which
 * returns a DadosClienteContatoModel.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{

    public class DadosClienteContatoModulo
    {
        public DadosClienteContatoModel Get(int empresa, int revenda, int contato)
        {
            // The customer is FAT_CLIENTE matched on COALESCE(VP.CLIENTE_PROPRIETARIO,
            // cc.CLIENTE), so the proposal's owner customer wins and the contact's own customer is
            // used only when the proposal has none. The person and company tables are left joined,
            // so a row still comes back for either kind of customer. Fields from the other kind,
            // such as CPF for a company or CNPJ for a person, come back null. The coalesce of
            // birth and foundation dates gives a single date in both cases.
            var sql = @"
                        select 
                            FC.CLIENTE as CodCliente,
                            FC.NOME as cliente,
                            FC.FISJUR as pessoafisicajuridica,
                            FC.LOGRADOURO_ENTREGA as logradouroEntrega, 
                            FC.BLOQUEIO_CREDITO as bloqueioCredito, 
                            FC.UF_ENTREGA as ufEntrega,
                            FC.DDD_TELEFONE as dddTelefone, 
                            FC.TELEFONE as telefone, 
                            FPF.IDENTIDADE as identidade,
                            FPJ.INSCRICAO_ESTADUAL as inscricaoestadual, 
                            FPF.CPF as cpf, 
                            FPJ.CGC as cnpj,
                            FC.LOGRADOURO_ENTREGA as enderecoentrega,
                            FC.COMPLEMENTO_ENTREGA as complementoentrega,
                            FC.BAIRRO_ENTREGA as bairroentrega,
                            FC.MUNICIPIO_ENTREGA as municipioentrega,
                            FC.UF_ENTREGA as ufentrega,
                            FC.CEP_ENTREGA as cepentrega,
                            FC.DDD_TELEFONE as dddTelefone, 
                            FC.TELEFONE as telefone, 
                            FC.FAX as fax, 
                            FC.DDD_FAX as dddFax, 
                            FC.DDD_CELULAR as dddCelular, 
                            FC.CELULAR as celular,
                            FC.E_MAIL_CASA as emailcasa,
                            FC.CONTATO_PREFERENCIAL as contatopreferencial,
                            FPJ.DN as dn,
                            coalesce(FPF.DTA_NASCIMENTO,FPJ.DTA_FUNDACAO) as DtaNascFundacao,
                            FC.LOGRADOURO_COBRANCA as EnderecoCobranca,
                            FC.COMPLEMENTO_COBRANCA as ComplementoCobranca,
                            FC.BAIRRO_COBRANCA as BairroCobranca,
                            FC.MUNICIPIO_COBRANCA as MunicipioCobranca,
                            FC.UF_COBRANCA as UfCobranca,
                            FC.CEP_COBRANCA as CepCobranca,
                            FC.ENDERECO_MALA as EnderecoMala
                        from CAC_CONTATO CC 
                                inner join VEI_PROPOSTA VP on (VP.EMPRESA = CC.EMPRESA
                                                           and VP.REVENDA = CC.REVENDA
                                                           and VP.CONTATO = CC.CONTATO)
                                INNER JOIN FAT_CLIENTE FC 
		                        on (fc.CLIENTE = COALESCE(VP.CLIENTE_PROPRIETARIO, cc.CLIENTE))
		                        LEFT JOIN FAT_PESSOA_FISICA FPF 
                                on (FC.CLIENTE = FPF.CLIENTE)
                                LEFT JOIN FAT_PESSOA_JURIDICA FPJ 
                                on (FC.CLIENTE = FPJ.CLIENTE)                      
                     ";
            // Filters use the contact's keys. Because the proposal and customer joins are inner
            // joins, a contact with no proposal, or whose chosen customer is absent from
            // FAT_CLIENTE, produces no row.
            sql += $" where cc.EMPRESA = {empresa} and cc.REVENDA = {revenda} and CC.CONTATO = {contato} ";

            // Column aliases such as CodCliente and DtaNascFundacao are the names the result is
            // read under when mapped to DadosClienteContatoModel.
            return Conexao.GetInstance().Obter<DadosClienteContatoModel>(sql, false);
        }

    }
}
