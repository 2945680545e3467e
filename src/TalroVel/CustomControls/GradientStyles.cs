/*
 * Names four gradient directions, horizontal, vertical and both diagonals, numbered 0 to 3.
 */
namespace TalroVel.CustomControls
{
    public enum GradientStyles { Horizontal = 0, Vertical = 1, ForwardDiagonal = 2, BackwardDiagonal = 3 }

}
