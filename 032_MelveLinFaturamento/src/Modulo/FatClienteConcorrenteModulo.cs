/*
 * Reads and writes the competitor records linked to a client in FAT_CLIENTE_CONCORRENTE. Some
 * reads are keyed by client and others by company, dealership and contact. The client lists join
 * FAT_CLIENTE on the competitor column so that they can sort by the competitor's name. Updates and
 * one existence check locate a row by client, competitor and registration date together. The write
 * methods accept an optional transaction, which they pass through to the context so that callers
 * can group several writes.
 */
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteConcorrenteModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context and leaves the handling of that null
        /// to BaseModulo.
        /// </summary>
        public FatClienteConcorrenteModulo()
            : this(null)
        {

        }

        public FatClienteConcorrenteModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }
        /// <summary>
        /// Lists a client's competitor records in competitor-name order. The inner join drops any
        /// record whose competitor has no FAT_CLIENTE row.
        /// </summary>
        public List<FatClienteConcorrenteModel> ObterListaConcorrentes(int Cliente, bool pFiltrarConcorrente = false)
        {
            // The optional filter is spliced into the SQL as a fixed literal, not a parameter.
            // With pFiltrarConcorrente true, the text " and FC.CLIENTE_CONCORRENTE = 'S' " lands
            // before the ORDER BY and keeps only competitors whose own FAT_CLIENTE row carries
            // 'S'.
            var filtrarConcorrente =  pFiltrarConcorrente ? " and FC.CLIENTE_CONCORRENTE = 'S' " : string.Empty; 

            string query = @"select 
						   FCC.CLIENTE Cliente, 
                           FCC.CLIENTE_CONCORRENTE ClienteConcorrente, 
                           FCC.MARCA Marca, 
                           FCC.VEICULO Veiculo, 
                           FCC.VALOR Valor, 
                           FCC.QUANTIDADE Quantidade, 
                           FCC.TAXA Taxa, 
                           FCC.ICMS Icms, 
                           FCC.VENDEDOR Vendedor, 
                           FCC.CONDICAO_PAGAMENTO CondicaoPagamento, 
                           FCC.PRAZO Prazo, 
                           FCC.OBSERVACOES Observacoes, 
                           FCC.DTA_CADASTRO DtaCadastro, 
                           FCC.EMPRESA Empresa, 
                           FCC.REVENDA Revenda, 
                           FCC.CONTATO Contato, 
                           FCC.USUARIO Usuario                    
                      from FAT_CLIENTE_CONCORRENTE FCC 
                           inner join FAT_CLIENTE FC  
                              on (FC.CLIENTE = FCC.CLIENTE_CONCORRENTE) 
                     where FCC.CLIENTE = :Cliente
					 " + filtrarConcorrente + @"
                     order by FC.NOME";


            return DbContext.ObterLista<FatClienteConcorrenteModel>
                (query, new { Cliente });
        }
        /// <summary>
        /// Returns the records for one contact of a company and dealership, with no join and no
        /// defined order.
        /// </summary>
        public List<FatClienteConcorrenteModel> ObterListaConcorrentesContato(int empresa, int revenda, long contato)
        {
            string query = @"SELECT 
						CLIENTE Cliente,
						CLIENTE_CONCORRENTE ClienteConcorrente,
						MARCA Marca,
						VEICULO Veiculo,
						VALOR Valor,
						QUANTIDADE Quantidade,
						TAXA Taxa,
						ICMS Icms,
						VENDEDOR Vendedor,
						CONDICAO_PAGAMENTO CondicaoPagamento,
						PRAZO Prazo,
						OBSERVACOES Observacoes,
						DTA_CADASTRO DtaCadastro,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						USUARIO Usuario
					FROM FAT_CLIENTE_CONCORRENTE
					WHERE EMPRESA = :empresa
							and REVENDA = :revenda
							and CONTATO = :contato";


            return DbContext.ObterLista<FatClienteConcorrenteModel>
                (query, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Inserts one record with every column, including DtaCadastro, taken from the model. That
        /// date later forms part of the key used by AlteraRegistroConcorrente and ExisteRegistro.
        /// </summary>
        public void CriaRegistroConcorrente(FatClienteConcorrenteModel model, IDbTransaction transaction = null)
        {
             string query = @"INSERT INTO FAT_CLIENTE_CONCORRENTE (
					CLIENTE,
					CLIENTE_CONCORRENTE,
					MARCA,
					VEICULO,
					VALOR,
					QUANTIDADE,
					TAXA,
					ICMS,
					VENDEDOR,
					CONDICAO_PAGAMENTO,
					PRAZO,
					OBSERVACOES,
					DTA_CADASTRO,
					EMPRESA,
					REVENDA,
					CONTATO,
					USUARIO)
					VALUES (
					:Cliente,
					:ClienteConcorrente,
					:Marca,
					:Veiculo,
					:Valor,
					:Quantidade,
					:Taxa,
					:Icms,
					:Vendedor,
					:CondicaoPagamento,
					:Prazo,
					:Observacoes,
					:DtaCadastro,
					:Empresa,
					:Revenda,
					:Contato,
					:Usuario)";


            DbContext.Execute(
                query, model, transaction, true, false);
        }
        /// <summary>
        /// Updates only the commercial fields. Client, competitor and DtaCadastro select the row,
        /// and Empresa, Revenda, Contato and Usuario stay as stored. The model's DtaCadastro must
        /// equal the stored value exactly, time included, or no row is changed.
        /// </summary>
        public void AlteraRegistroConcorrente(FatClienteConcorrenteModel model, IDbTransaction transaction = null)
        {
             string query = @"Update FAT_CLIENTE_CONCORRENTE Set 					
							MARCA = :Marca,
							VEICULO = :Veiculo,
							VALOR = :Valor,
							QUANTIDADE = :Quantidade,
							TAXA = :Taxa,
							ICMS = :Icms,
							VENDEDOR = :Vendedor,
							CONDICAO_PAGAMENTO = :CondicaoPagamento,
							PRAZO = :Prazo,
							OBSERVACOES = :Observacoes
						   Where CLIENTE = :Cliente
							and CLIENTE_CONCORRENTE = :ClienteConcorrente
							and DTA_CADASTRO = :DtaCadastro";

            

            DbContext.Execute(
                query, model, transaction, true, false);
        }
        /// <summary>
        /// Checks for the same three-column key that AlteraRegistroConcorrente uses, so callers can
        /// choose between insert and update.
        /// </summary>
        public bool ExisteRegistro(int pCliente, int pClienteConcorrente, DateTime pDtaCadastro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("FAT_CLIENTE_CONCORRENTE",
                @"CLIENTE = :Cliente 
							and CLIENTE_CONCORRENTE = :ClienteConcorrente 
							and DTA_CADASTRO = :DtaCadastro",
                new { Cliente = pCliente, ClienteConcorrente = pClienteConcorrente, DtaCadastro = pDtaCadastro }, transaction);
        }
        /// <summary>
        /// True when the client has any competitor record at all.
        /// </summary>
        public bool ExisteRegistro(int pCliente, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("FAT_CLIENTE_CONCORRENTE",
                "CLIENTE = :Cliente", new { Cliente = pCliente }, transaction);
        }
        /// <summary>
        /// Copies every record of the origin contact to pContato within the same company and
        /// dealership. Each copy keeps its client, competitor and commercial data. All the copies
        /// share one DateTime.Now taken when the parameters are built, so copies made by one call
        /// have equal registration dates.
        /// </summary>
        public void ReplicaConcorrenteContato(int pEmpresa, int pRevenda, long pContato, long pContatoOrigem, IDbTransaction transaction = null)
        {
            var query = @"Insert into FAT_CLIENTE_CONCORRENTE
							   (CLIENTE,
								CLIENTE_CONCORRENTE,
								MARCA,
								VEICULO,
								VALOR,
								QUANTIDADE,
								TAXA,
								ICMS,
								VENDEDOR,
								CONDICAO_PAGAMENTO,
								PRAZO,
								OBSERVACOES,
								DTA_CADASTRO,
								EMPRESA,
								REVENDA,
								CONTATO,
								USUARIO)
							Select 
								CLIENTE,
								CLIENTE_CONCORRENTE,
								MARCA,
								VEICULO,
								VALOR,
								QUANTIDADE,
								TAXA,
								ICMS,
								VENDEDOR,
								CONDICAO_PAGAMENTO,
								PRAZO,
								OBSERVACOES,
								:DtaCadastro,
								:Empresa,
								:Revenda,
								:Contato,
								USUARIO
							From FAT_CLIENTE_CONCORRENTE
							Where EMPRESA = :Empresa
								and REVENDA = :Revenda
								and CONTATO = :ContatoOrigem";

            DbContext.Execute(query,
                new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, ContatoOrigem = pContatoOrigem, DtaCadastro = DateTime.Now },
                    transaction, executaCompatBanco: false);
        }
        /// <summary>
        /// Returns the client's competitors with the competitor's name from FAT_CLIENTE, sorted by
        /// that name, in the visit model. Unlike ObterListaConcorrentes it has no filter and leaves
        /// out Contato and Usuario.
        /// </summary>
        public List<ClienteConcorrenteVisitaModel> ListaConcorrenteVisita(int Cliente)
        {
            string query = @"select 
						   FCC.CLIENTE Cliente, 
                           FCC.CLIENTE_CONCORRENTE ClienteConcorrente, 
                           FCC.MARCA Marca, 
                           FCC.VEICULO Veiculo, 
                           FCC.VALOR Valor, 
                           FCC.QUANTIDADE Quantidade, 
                           FCC.TAXA Taxa, 
                           FCC.ICMS Icms, 
                           FCC.VENDEDOR Vendedor, 
                           FCC.CONDICAO_PAGAMENTO CondicaoPagamento, 
                           FCC.PRAZO Prazo, 
                           FCC.OBSERVACOES Observacoes, 
                           FCC.DTA_CADASTRO DtaCadastro, 
                           FCC.EMPRESA Empresa, 
                           FCC.REVENDA Revenda, 
                           FC.NOME Nome
                      from FAT_CLIENTE_CONCORRENTE FCC 
                      inner join FAT_CLIENTE FC on (FC.CLIENTE = FCC.CLIENTE_CONCORRENTE) 
                      where FCC.CLIENTE = :Cliente
                      order by FC.NOME ";
            return DbContext.ObterLista<ClienteConcorrenteVisitaModel>
                (query, new { Cliente });
        }
    }
}
