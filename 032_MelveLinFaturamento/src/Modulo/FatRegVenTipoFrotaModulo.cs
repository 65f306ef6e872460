/*
 * Reads, inserts, deletes and checks rows of FAT_REG_VEN_TIPO_FROTA, which tie a fleet type to a
 * company, dealer, salesperson and region. Every method goes through the shared Conexao instance.
 * The reads and the delete put the integer arguments straight into the SQL text, while the insert
 * binds the model's properties to named parameters. VerificaBanco reports whether a row with the
 * same five-column key already exists.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRegVenTipoFrotaModulo
    {

        /// <summary>
        /// Returns the fleet types linked to one salesperson in one region. Each type's description
        /// is joined from OFI_TIPO_FROTA on TIPO_FROTA, so a type with no row there is left out of
        /// the result.
        /// </summary>
        public List<FatRegVenTipoFrotaVendedor> GetFatRegVenTipoFrotaVendedor(int Empresa, int Revenda, int Vendedor, int Regiao)
        {
            var sql = $@"select 
                                    FRVTF.EMPRESA as Empresa,
                                    FRVTF.REVENDA as Revenda,
                                    FRVTF.VENDEDOR as Vendedor,
                                    FRVTF.REGIAO as Regiao,
                                    FRVTF.TIPO_FROTA as TipoFrota,
                                    OTF.DESCRICAO as Descricao
                                from FAT_REG_VEN_TIPO_FROTA FRVTF, OFI_TIPO_FROTA OTF 
                                where 
                                       OTF.TIPO_FROTA = FRVTF.TIPO_FROTA and 
                                       FRVTF.EMPRESA = {Empresa} and 
                                       FRVTF.REVENDA = {Revenda} and 
                                       FRVTF.VENDEDOR = {Vendedor} and 
                                        FRVTF.REGIAO = {Regiao}";


            var tipoFrota = Conexao.GetInstance().ObterLista<FatRegVenTipoFrotaVendedor>(sql);
            return tipoFrota;
        }


        /// <summary>
        /// Base select with no WHERE clause. VerificaBanco appends its filter to this text, and
        /// that filter begins with a space.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        VENDEDOR as Vendedor,
                        REGIAO as Regiao,
                        TIPO_FROTA as TipoFrota
                     from FAT_REG_VEN_TIPO_FROTA ";
        }

        /// <summary>
        /// Binds :Empresa, :Revenda, :Vendedor, :Regiao and :TipoFrota to the model properties with
        /// the same names.
        /// </summary>
        public void PostFatRegVenTipoFrota(FatRegVenTipoFrotaModel model)
        {
            string SQL = @"insert into FAT_REG_VEN_TIPO_FROTA
                                    (EMPRESA, REVENDA, VENDEDOR, REGIAO, TIPO_FROTA)
                                values
                                    (:Empresa, :Revenda, :Vendedor, :Regiao, :TipoFrota)";

            Conexao.GetInstance().Execute(SQL, model);
        }

        /// <summary>
        /// Removes the one link identified by all five key values; when nothing matches, no row is
        /// deleted.
        /// </summary>
        public void DeleteFatRegVenTipoFrota(int Empresa, int Revenda, int Vendedor, int Regiao, int TipoFrota)
        {
            string SQL = $@"delete from FAT_REG_VEN_TIPO_FROTA 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    VENDEDOR = {Vendedor} and
                                    REGIAO = {Regiao} and
                                    TIPO_FROTA = {TipoFrota}";

            Conexao.GetInstance().ManipulasiData(SQL);
        }

        /// <summary>
        /// Returns true when Obter yields a model for the full key. For example, the arguments (1,
        /// 2, 10, 3, 5) find a row only when all five columns match those values.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Vendedor, int Regiao, int TipoFrota)
        {
            var sql = GetSelectString() + $@" where EMPRESA = {Empresa} and 
                                                       REVENDA = {Revenda} and 
                                                       VENDEDOR = {Vendedor} and 
                                                       REGIAO = {Regiao} and 
                                                       TIPO_FROTA = {TipoFrota} ";

            var Banco = Conexao.GetInstance().Obter<FatRegVenTipoFrotaModel>(sql);

            return (Banco != null);
        }
    }
}
