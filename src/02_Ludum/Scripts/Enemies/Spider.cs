public class Spider : Enemy
{
}
