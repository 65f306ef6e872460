/*
 * Reads one dealership's registration and contact data by company and dealership keys. Trade name,
 * tax IDs, address and legal name come from GER_REVENDA. E-mail, phone and fax come from the
 * FAT_CLIENTE row linked through the dealership's CLIENTE.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;

namespace MelveLin.Fabrica.Selrozo.Modulo
{
    public class DadosRevendaModulo
    {
        public DadosRevendaModel Get(int empresa, int revenda)
        {
            // The inner join means a dealership without a matching customer row returns nothing.
            // Only RazaoSocial is coalesced to an empty string, so the other fields may be null.
            string cnpSql = @"
                        select
	                    gr.NOME_FANTASIA as Concessionaria,
                        gr.CNPJ,
                        gr.INSC_ESTADUAL as InscricaoEstadual,
	                    gr.ENDERECO as Endereco,
	                    gr.BAIRRO as Bairro,
	                    gr.CIDADE as Cidade,
	                    gr.CEP as Cep,
	                    gr.COMPLEMENTO as Complemento,
	                    fc.E_MAIL_CASA as Email,
	                    fc.DDD_TELEFONE as DDDTelefone,
	                    fc.TELEFONE as Telefone,
	                    fc.DDD_FAX as DDDFax,
	                    fc.FAX as Fax,
                        fc.E_MAIL_TRABALHO as EmailTrabalho,
                        coalesce(gr.RAZAO_SOCIAL, '') as RazaoSocial
	                    from GER_REVENDA gr 
	                    inner join FAT_CLIENTE fc on fc.CLIENTE = gr.CLIENTE
                       ";

            // The leading space keeps WHERE apart from the join line.
            cnpSql += $" where gr.EMPRESA = {empresa} and gr.REVENDA = {revenda} ";
            return Conexao.GetInstance().Obter<DadosRevendaModel>(cnpSql, false);
        }
    }
}
