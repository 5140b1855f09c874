public class Snake : Enemy
{
}
