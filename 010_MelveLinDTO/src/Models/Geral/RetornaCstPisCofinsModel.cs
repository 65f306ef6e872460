/*
 * Pairs two code strings, CstPisCofins and NatBcCred. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RetornaCstPisCofinsModel
    {
        public string CstPisCofins { get; set; }
        public string NatBcCred { get; set; }
    }
}
