/*
 * Reads, inserts, updates and deletes insurance history rows in OFI_FICHA_SEGURO for a vehicle
 * chassis, each method building one parameterized SQL statement and handing it to the inherited
 * DbContext. Model property names double as the SQL placeholder names, so models and statements
 * must stay in step. Every method accepts an optional transaction so callers can group several of
 * these statements into one unit of work. The update and delete methods locate a row by the same
 * five columns, which together act as the row's identity.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiFichaSeguroModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public OfiFichaSeguroModulo() : this(null)
        {
        }

        public OfiFichaSeguroModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Returns every insurance record for the chassis, joined with the type description and the
        /// user's maintenance permission. Because the where clause filters on TU.USUARIO, rows for
        /// which the outer join found no user row are dropped. The result is therefore limited to
        /// insurance types that have a row for this user.
        /// </summary>
        public List<OfiFichaHistoricoSeguroModel> ObterHistoricoSeguros(string chassi, int usuario, IDbTransaction transaction = null)
        {
            // Column aliases match the OfiFichaHistoricoSeguroModel property names so results can
            // be mapped by name. Renaming either side breaks that mapping.
            string comando = @"select FS.TIPO_SEGURO as TipoSeguro,
                                  FS.CHASSI as Chassi,
                                  FS.SEGURADORA as Seguradora,
                                  FS.CORRETORA as Corretora,
                                  FS.VLR_PREMIO as ValorPremio,
                                  FS.VLR_FRANQUIA as ValorFranquia,
                                  FS.VLR_APOLICE as ValorApolice,
                                  FS.PER_BONUS as PercentualBonus,
                                  FS.NRO_APOLICE as NumeroApolice,
                                  FS.ENDOSSO as Endosso,
                                  FS.CHASSI_ENDOSSO as ChassiEndosso,
                                  FS.DTA_ENDOSSO as DataEndosso,
                                  FS.DTA_INICIAL as DataInicial,
                                  FS.DTA_TERMINO as DataTermino,
                                  FS.POSSUI_INTERESSE_TROCA as PossuiInteresseTroca,
                                  FS.DTA_VENDA as DataVenda,
                                  FS.CODIGO_MYHONDA as CodigoMyLorneren,
                                  TS.DES_TIPO_SEGURO as DescricaoTipoSeguro,
                                  TU.PERMISSAO_MANUTENCAO as PermissaoManutencao
                             from OFI_FICHA_SEGURO FS inner join      OFI_TIPO_SEGURO TS on (TS.TIPO_SEGURO = FS.TIPO_SEGURO)
                                                      left outer join OFI_TIPO_SEGURO_USUARIO TU on (TU.TIPO_SEGURO = FS.TIPO_SEGURO)
                            where FS.CHASSI = :chassi
                              and TU.USUARIO = :usuario";

            // The anonymous object's member names chassi and usuario bind to the :chassi and
            // :usuario placeholders.
            return DbContext.ObterLista<OfiFichaHistoricoSeguroModel>(comando, new {chassi, usuario}, transaction);
        }

        /// <summary>
        /// Inserts one record, binding each :Name placeholder to the property of the same name on
        /// registro.
        /// </summary>
        public void InserirHistoricoSeguros(OfiFichaHistoricoSeguroIncluirModel registro, IDbTransaction transaction = null)
        {
            // The CodigoMyLorneren property feeds the last column. The column list and the values
            // list must stay in the same order and count.
            string comando = @"insert into OFI_FICHA_SEGURO (TIPO_SEGURO,
                                                         CHASSI,
                                                         SEGURADORA,
                                                         CORRETORA,
                                                         VLR_PREMIO,
                                                         VLR_FRANQUIA,
                                                         VLR_APOLICE,
                                                         PER_BONUS,
                                                         NRO_APOLICE,
                                                         ENDOSSO,
                                                         CHASSI_ENDOSSO,
                                                         DTA_ENDOSSO,
                                                         DTA_INICIAL,
                                                         DTA_TERMINO,
                                                         POSSUI_INTERESSE_TROCA,
                                                         DTA_VENDA,
                                                         CODIGO_MYHONDA
                  	                                    )
                                                 values (:TipoSeguro,
                  		         	                     :Chassi,
                  			         				     :Seguradora,
                  			         				     :Corretora,
                  			         				     :ValorPremio,
                  			         				     :ValorFranquia,
                  			         				     :ValorApolice,
                  			         				     :PercentualBonus,
                  			         				     :NumeroApolice,
                  			         				     :Endosso,
                  			         				     :ChassiEndosso,
                  			         				     :DataEndosso,
                  			         				     :DataInicial,
                  			         				     :DataTermino,
                  			         				     :PossuiInteresseTroca,
                  			         				     :DataVenda,
                  			         				     :CodigoMyLorneren
                  	                                    )";
            DbContext.Execute(comando, registro, transaction);
        }

        /// <summary>
        /// Updates the descriptive fields of one record. TIPO_SEGURO, CHASSI, SEGURADORA,
        /// DTA_INICIAL and DTA_TERMINO are used only to find the row. Because of that, changing any
        /// of them on registro targets a different row rather than editing those columns.
        /// </summary>
        public void AlterarHistoricoSeguros(OfiFichaHistoricoSeguroIncluirModel registro, IDbTransaction transaction = null)
        {
            // DataInicial and DataTermino must equal the stored values exactly for the row to
            // match.
            string comando = @"update OFI_FICHA_SEGURO 
			                  set CORRETORA = :Corretora,
                                  VLR_PREMIO = :ValorPremio,
                                  VLR_FRANQUIA = :ValorFranquia,
                                  VLR_APOLICE = :ValorApolice,
                                  PER_BONUS = :PercentualBonus,
                                  NRO_APOLICE = :NumeroApolice,
                                  ENDOSSO = :Endosso,
                                  CHASSI_ENDOSSO = :ChassiEndosso,
                                  DTA_ENDOSSO = :DataEndosso,
                                  POSSUI_INTERESSE_TROCA = :PossuiInteresseTroca,
                                  DTA_VENDA = :DataVenda,
                                  CODIGO_MYHONDA = :CodigoMyLorneren
                  	        where TIPO_SEGURO = :TipoSeguro
                              and CHASSI = :Chassi
                              and SEGURADORA = :Seguradora
						      and DTA_INICIAL = :DataInicial
                              and DTA_TERMINO = :DataTermino";
            // The method does not check how many rows were affected, so a key that matches nothing
            // produces no error here.
            DbContext.Execute(comando, registro, transaction);
        }

        /// <summary>
        /// Deletes by the same five-column key used in AlterarHistoricoSeguros, taking it from the
        /// smaller exclude model.
        /// </summary>
        public void ExcluirHistoricoSeguros(OfiFichaHistoricoSeguroExcluirModel registro, IDbTransaction transaction = null)
        {
            string comando = @"delete from OFI_FICHA_SEGURO 
                  	        where TIPO_SEGURO = :TipoSeguro
                              and CHASSI = :Chassi
                              and SEGURADORA = :Seguradora
						      and DTA_INICIAL = :DataInicial
                              and DTA_TERMINO = :DataTermino";
            // As with the update, the affected-row count is not inspected.
            DbContext.Execute(comando, registro, transaction);
        }
    }
}
