/// <summary>
/// Two sources for the element and hit count a command falls back on. One reads them from a
/// character's data on each access; the other holds fixed values given at construction.
/// </summary>
public class CommandCharaStatus : ICommandUserStatus
{
  private readonly ACharacterData user_;

  public CommandCharaStatus(ACharacterData user)
  {
    user_ = user;
  }

  public Element UserElement { get { return user_.Element; } }

  public int UserHitNum { get { return user_.HitNum; } }
}

public class CommandNoUserStatus : ICommandUserStatus
{
  public CommandNoUserStatus(Element element, int hitNum)
  {
    UserElement = element;
    UserHitNum = hitNum;
  }

  public Element UserElement { get; private set; }

  public int UserHitNum { get; private set; }
}
